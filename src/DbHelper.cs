using System.Collections.Generic;
using KiwiCommonDatabase;
using SQLite;

/// <summary>
/// Runs the game's queries on the database DatabaseManager holds open.
/// </summary>
public class DbHelper
{
    private SQLiteConnection m_Connection;

    public DbHelper(SQLiteConnection connection)
    {
        m_Connection = connection;
    }

    /// <summary>
    /// The row whose id is id, or null.
    /// </summary>
    public T QueryObjectById<T>(object id) where T : BaseDbModel, new()
    {
        return m_Connection.Find<T>(id);
    }

    /// <summary>
    /// The first row matching the query, or null.
    /// </summary>
    public T QueryForFirst<T>(KDbQuery<T> query) where T : BaseDbModel, new()
    {
        List<T> rows = Select(query, " limit 1");
        return (rows.Count > 0) ? rows[0] : null;
    }

    /// <summary>
    /// Every row matching the query; empty when none does.
    /// </summary>
    public List<T> QueryForAll<T>(KDbQuery<T> query) where T : BaseDbModel, new()
    {
        return Select(query, "");
    }

    /// <summary>
    /// Runs sql with args bound to its ? parameters in order.
    /// </summary>
    public void ExecuteSql(string sql, params object[] args)
    {
        m_Connection.Execute(sql, args);
    }

    private List<T> Select<T>(KDbQuery<T> query, string limit) where T : BaseDbModel, new()
    {
        List<object> args = new List<object>();
        string sql = "select * from \"" + m_Connection.GetMapping<T>().TableName + "\"" + query.GetWhereClause(args) + limit;
        return m_Connection.Query<T>(sql, args.ToArray());
    }
}
