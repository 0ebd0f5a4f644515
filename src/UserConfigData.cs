/*
 * Provides the user fields attached to analytics events, from one instance created on the first
 * GetInstance call. The constructor reads the stored player name and device details, and
 * GetPayload picks the fields for a given event. The user ID is not cached: each read of UserID
 * calls into an Android Java class, and HasUserID compares that result with DEFAULT_USER_ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Class that holds analytics payload common to all events except CreateUser
public class UserConfigData : IAnalyticsData
{
    private static UserConfigData _instance;
    public static string DEFAULT_USER_ID = "0";
    private string userId;

    public string UserID
    {
        // Queried on every access; the userId field read in the constructor is not used here.
        get { return this.getUIDFromPubSDK(); }
    }
	
    private string emailId;
    public string PlayerName { 
        get { return playerName; }
        // Also persists the name to PlayerPrefs, where the constructor reads it back on the next
        // launch.
        set {
            playerName = value;
            PlayerPrefs.SetString("player_name", playerName); 
        }
    }

    private string playerName;
    private string deviceId;

    private UserConfigData()
    {
        this.userId = PlayerPrefs.GetString("user_id", DEFAULT_USER_ID);
		this.emailId = String.Format("dummy.{0}@test.app.example", SystemInfo.deviceName);
        this.deviceId = SystemInfo.deviceUniqueIdentifier;
        this.playerName = PlayerPrefs.GetString("player_name", String.Empty);
    }

    public static UserConfigData GetInstance()
    {
        if (_instance == null)
        {
            _instance = new UserConfigData();
        }

        return _instance;
    }

    public Dictionary<string, string> GetPayload(AnalyticsID eventID)
    {
        Dictionary<string, string> payload = new Dictionary<string, string>();

        // CreateUser sends device identity only; every other event sends user id and
        // player name.
        switch (eventID)
        {
            case AnalyticsID.CreateUser:
            {
                payload.Add("email_id", this.emailId);
                payload.Add("device_id", this.deviceId);
                break;
            }
            default:
            {
                payload.Add("user_id", this.UserID);
                payload.Add("player_name", this.playerName);
                break;
            }
        }

        return payload;
    }
    
    /// <summary>
    /// Determines whether this instance has valid user ID.
    /// </summary>
    /// <returns><c>true</c> if this instance has valid user ID; otherwise, <c>false</c>.</returns>
    public static bool HasUserID()
    {
        return GetInstance().UserID != DEFAULT_USER_ID;
    }

    /// <summary>
    /// Any exception is logged and the literal string "null" is returned; because that differs from
    /// "0", HasUserID then reports true.
    /// </summary>
    private string getUIDFromPubSDK()
    {
        string result = "null";

        try
        {
            AndroidJavaObject pubSDK = new AndroidJavaObject("com.kiwi.publish.KiwiPreferences",new object[0]);
            if(pubSDK != null)
            {
                // Reads the stored "user_id" through a static call on the Java class.
                result = pubSDK.CallStatic<string>("getString", new object[] {"user_id"});
                KiwiDebug.Trace(Verbosity.eVerbose, "Got userID from PubSDK:", result);                
            }
            else
            {
                Debug.LogError("Cannot get PubSDK object from app1");
            }
        }
        catch
        {
            Debug.LogError("Cannot get PubSDK object from app2");
        }

        return result;
    }
}
