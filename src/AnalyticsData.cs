/*
 * Carries one analytics event's ID and string payload, turns them into a URL query string, and
 * decides whether the event may be logged yet.
 */
using System.Collections.Generic;

using UnityEngine;

public class AnalyticsData {
    public AnalyticsID id;
    public Dictionary<string, string> payload;

    public AnalyticsData()
    {
        payload = new Dictionary<string, string>();
    }

    public string GetPayloadString()
    {
        // Output starts with event=name, then appends &key=value for each entry in dictionary
        // order; values are URL-escaped, keys are not, and null values become empty, e.g.
        // event=minigame_event&ability=.
        string payloadString = string.Format("event={0}", GetEventName());
        foreach (string key in payload.Keys)
        {
            string value = payload[key] == null ? string.Empty : payload[key];
            payloadString = string.Format("{0}&{1}={2}", payloadString, key, WWW.EscapeURL(value));
        }

        return payloadString;
    }

    public string GetEventName()
    {
        switch (id)
        {
            case AnalyticsID.MinigameEvent: { return "minigame_event"; }
            case AnalyticsID.SessionLength: { return "session_length_primitive"; }
            case AnalyticsID.MatchMakingEvent: { return "matchmaking_event" ; }
            case AnalyticsID.AppException: { return "app_exceptions"; }
            case AnalyticsID.AppInit: { return "app_init"; }
        }

        // Unmapped IDs such as CreateUser log an error and yield null, which formats as an empty
        // event name.
        Debug.LogError(string.Format("Can't map ID to event name:{0}", id.ToString()));
        return null;
    }

    public bool CanLogEvent()
    {
        switch (id)
        {
            case AnalyticsID.CreateUser:
                {
                    return true;
                }
        }
        return UserConfigData.HasUserID();
    }
}
