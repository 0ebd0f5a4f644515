/*
 * Database model for reminder notifications, each with an id, a delay and a text; the static
 * loader queries all stored rows.
 */
using System;
using System.Collections.Generic;
using KiwiCommonDatabase;
using SimpleSQL;
using UnityEngine;

public class GameReminderNotification : BaseDbModel
{
    public GameReminderNotification()
    { 
    }

    [PrimaryKey]
    public string id { get; set; }

    public int notificationDelay { get; set; }

    public string notificationString { get; set; }

    public static List<GameReminderNotification> GetGameReminderNotifications()
    {
        try
        {
            KDbQuery<GameReminderNotification> query = new KDbQuery<GameReminderNotification>();
            return Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryForAll<GameReminderNotification>(query);
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }

        // Any query failure is logged and reported as null rather than an empty list, so callers
        // must check for null.
        return null;
    }
}
