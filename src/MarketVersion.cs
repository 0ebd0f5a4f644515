using UnityEngine;
using SimpleSQL;
using Newtonsoft.Json;
using KiwiCommonDatabase;


/// <summary>
/// Market Version
/// This holds the version of the market data.
/// </summary>
public class MarketVersion : KiwiCommonDatabase.BaseDbModel
{
    #region Columns

    /// <summary>
    /// Version of the locally stored market data, kept as a row keyed by id.
    /// </summary>
    [SimpleSQL.PrimaryKey]
    public int id { get; set; }
    public int version { get; set; }

    #endregion

    #region Constructors

    public MarketVersion()
    {

    }

    #endregion
}
