using SimpleSQL;
using KiwiCommonDatabase;

/// <summary>
/// A named value of an asset state at one level, stored as text.
/// </summary>
public class AssetStateProperty : BaseDbModel
{
    /// <summary>
    /// Known values for the name column.
    /// </summary>
    public static string MAX_HEALTH_PROPERTY = "max_health";
    public static string SELF_COOL_DOWN_PROPERTY = "self_cool_down";
    public static string OTHER_COOL_DOWN_PROPERTY = "other_cool_down";
    public static string MAX_COOL_DOWN_PROPERTY = "max_cool_down";
    public static string MIN_POWER_PROPERTY = "min_power";

    #region Columns
    [PrimaryKey]
    public int id { get; set; }

    public int assetStateId { get; set; }

    public int level { get; set; }

    public string name { get; set; }

    public string value { get; set; }
    #endregion

    public AssetStateProperty()
    {
    }
}
