/*
 * Lazily created single session node whose payload tags each event with the session ID, fixed
 * frame-rate figures and a character ID, plus elapsed time for SessionLength events.
 */
using System;
using System.Collections.Generic;


public class SessionConfigData : IAnalyticsData
{

    private static SessionConfigData _instance = null;
    #region public state properties
    private string sessionId;
    private string fps_mean;
    private string fps_peak;
    private string characterId;
    private DateTime sessionStartTime;
    #endregion

    private SessionConfigData()
    {
        sessionStartTime = DateTime.Now;
        // The session ID is whole seconds from the Unix epoch to the local clock time, e.g.
        // 1500000000.4 seconds becomes "1500000000".
        var span = (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
        sessionId = Convert.ToString(Convert.ToInt64(span.TotalSeconds));
        characterId = "uninitialized";
    }

    public static SessionConfigData GetInstance()
    {
        if(_instance == null)
        {
            _instance = new SessionConfigData();
        }
        return _instance;
    }

    public Dictionary<string, string> GetPayload(AnalyticsID eventID)
    {
        Dictionary<string, string> payload = new Dictionary<string,string>();
        payload["session_id"] = sessionId;
        payload["fps_mean"] = "30";
        payload["fps_peak"] = "40";
        payload["character_id"] = characterId;

        if (eventID == AnalyticsID.SessionLength)
        {
            payload["session_length"] = GetSessionLength();
        }
        return payload;
    }

    private string GetSessionLength()
    {
        // Seconds since the instance was created, as a decimal string, e.g. "125.5".
        return Convert.ToString((DateTime.Now - sessionStartTime).TotalSeconds);
    }
}
