/*
 * Sends analytics events as HTTP GET requests built from merged key/value payloads. The typed Log
 * methods gather IAnalyticsData nodes (user, session and event-specific data) and pass them to
 * LogEvent. LogEvent builds an AnalyticsData, drops it if CanLogEvent refuses, merges the node
 * payloads and hands it to LogAnalyticsEvent. LogAnalyticsEvent starts the request and a coroutine
 * that reports errors. One instance is kept across scene loads and reached through GetInstance.
 */
using UnityEngine;
using System.Collections;
using System;

public class Analytics : MonoBehaviour
{

	private static string IP_ADDRESS = "analytics.example/bi/";


    string baseURL;
    /// <summary>
    /// Null until the first Awake runs, so static callers such as TestEvents need a live instance
    /// in the scene.
    /// </summary>
    public static Analytics GetInstance
    {
        get { return s_instance; }
    }

    // Use this for initialization
    void Start()
    {
        // Requests use this prefix, which is only set once Start has run.
        baseURL = string.Format("http://{0}", IP_ADDRESS);
    }

    private static Analytics s_instance;
    /// <summary>
    /// The first instance claims the singleton and survives scene changes; any later copy destroys
    /// its whole GameObject, not just this component.
    /// </summary>
    void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }


    public void LogAnalyticsEvent(AnalyticsData eventData)
    {
        string url = string.Empty;
        // CreateUser and AppInit events pass LogEvent but are never sent from here.
        if (eventData.id != AnalyticsID.CreateUser && eventData.id != AnalyticsID.AppInit)
        {
            url = string.Format("{0}clientevents?{1}", baseURL, eventData.GetPayloadString());
            WWW www = new WWW(url);
            KiwiDebug.Trace(Verbosity.eVerbose, "BI Event:", url);
            // The request runs asynchronously; the coroutine only logs failures and does not
            // retry.
            StartCoroutine(WaitForResponse(www, eventData.id));
        }
    }

    private IEnumerator WaitForResponse(WWW www, AnalyticsID id)
    {
        yield return www;

        if (www.error != null)
        {
            Debug.LogError("Error logging BI event:" + Convert.ToString(id) + " - " + www.error);
        }
    }

    public void LogEvent(AnalyticsID eventId, params IAnalyticsData[] dataNodes)
    {
        AnalyticsData data = new AnalyticsData();
        data.id = eventId;

        // Without a stored user ID, only CreateUser events get past this check.
        if(data.CanLogEvent() == false)
        {
            return;
        }

        // Later nodes merge over earlier keys.
        foreach (IAnalyticsData node in dataNodes)
        {
            data.payload.Merge(node.GetPayload(eventId));
        }

        LogAnalyticsEvent(data);
    }

    public void LogAppInitEvent()
    {
        // Chooses CreateUser on a run without a user ID and AppInit otherwise; both carry only the
        // user node's payload.
        if(false == UserConfigData.HasUserID())
        {
            LogEvent(AnalyticsID.CreateUser, UserConfigData.GetInstance());
        }
        else
        {
            LogEvent(AnalyticsID.AppInit, UserConfigData.GetInstance());
        }
    }

    public void LogMinigameEvent(string minigameId, string playerId, string actionId, 
        string ability, string location)
    {
        // A null or empty playerId is replaced by the current user's ID.
        MinigameEventData minigameNode = new MinigameEventData(minigameId
            , GetPlayerID(playerId)
            , actionId
            , ability
            , location);
        LogEvent(AnalyticsID.MinigameEvent, 
            UserConfigData.GetInstance(), 
            SessionConfigData.GetInstance(),
            minigameNode);
    }

    public void LogMatchMakingEvent(string minigameId, string playerId, string actionId)
    {

        // Ability and location stay null and are sent as empty values.
        MinigameEventData matchMakingNode = new MinigameEventData(minigameId
            , GetPlayerID(playerId)
            , actionId
            , null
            , null);
        LogEvent(AnalyticsID.MatchMakingEvent,
            UserConfigData.GetInstance(),
            SessionConfigData.GetInstance(),
            matchMakingNode);
    }

    public void LogSessionLengthEvent()
    {
        // SessionConfigData adds session_length only for this event ID.
        LogEvent(AnalyticsID.SessionLength,
        UserConfigData.GetInstance(),
        SessionConfigData.GetInstance());
    }

    public void LogException(string msg, bool unhandled)
    {
        AppExceptionData appExceptionNode = new AppExceptionData(msg, unhandled);
        LogEvent(AnalyticsID.AppException,
        UserConfigData.GetInstance(),
        SessionConfigData.GetInstance(),
        appExceptionNode);
    }

    public static void TestEvents()
    {
        // Sample calls that mix null player IDs, which fall back to the local user ID.
        GetInstance.LogMatchMakingEvent("12345", null, "startMatch");
        GetInstance.LogMatchMakingEvent("12345", "113", "foundMatch");
        GetInstance.LogMinigameEvent("12345", null, "startRound", null, null);
        GetInstance.LogMinigameEvent("12345", "113", "fireAt", "ability25", "high12");
        GetInstance.LogMinigameEvent("12345", "113", "moveAt", null, "high15");
        GetInstance.LogMinigameEvent("12345", null, "endRound", null, null);
        GetInstance.LogSessionLengthEvent();
        GetInstance.LogException("Photon Response Error", true);
    }


    private string GetPlayerID(string playerId)
    {
        return string.IsNullOrEmpty(playerId) ? UserConfigData.GetInstance().UserID : playerId;
    }

    void OnApplicationPause(bool isPausing)
    {
        KiwiDebug.Trace(Verbosity.eAll, "******************* Pausing APP:", isPausing," *******************");
    }
}
