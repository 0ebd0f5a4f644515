using System;
using System.Collections.Generic;
using System.IO;
using KiwiCommonDatabase;
using SQLite;
using UnityEngine;

/// <summary>
/// Owns the game's database file in Application.persistentDataPath: opens (or creates) it with a table for every
/// model GameDBClasses names, plus PendingDownload, and closes it when destroyed.
/// </summary>
public class DatabaseManager : Manager<DatabaseManager>
{
    public const string DATABASE_FILE_NAME = "game.db";

    private SQLiteConnection m_Connection;
    private DbHelper m_DbHelper;

    void Awake()
    {
        m_Connection = new SQLiteConnection(Path.Combine(Application.persistentDataPath, DATABASE_FILE_NAME));

        List<Type> models = new List<Type>();
        foreach (string className in new GameDBClasses().GetDaoClasses())
        {
            models.Add(Type.GetType(className, true));
        }
        models.Add(typeof(PendingDownload));

        // A model's key is its id property.
        foreach (Type model in models)
        {
            m_Connection.CreateTable(model, CreateFlags.ImplicitPK);
        }
        m_DbHelper = new DbHelper(m_Connection);
    }

    void OnDestroy()
    {
        m_Connection.Close();
    }

    public static DbHelper GetDbHelperInstance()
    {
        return GetInstance().GetDbHelper();
    }

    public DbHelper GetDbHelper()
    {
        return m_DbHelper;
    }

    /// <summary>
    /// Inserts each row, replacing the stored row with the same id; a null list changes nothing.
    /// </summary>
    public void InsertMarketTable<T>(List<T> rows) where T : BaseDbModel
    {
        if (rows == null)
        {
            return;
        }
        m_Connection.RunInTransaction(() =>
        {
            foreach (T row in rows)
            {
                m_Connection.InsertOrReplace(row);
            }
        });
    }
}
