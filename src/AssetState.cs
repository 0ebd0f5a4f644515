using System.Globalization;
using SimpleSQL;
using KiwiCommonDatabase;

/// <summary>
/// A state of an asset (its "last" state holds the values in play). Its values per level are AssetStateProperty rows.
/// </summary>
public class AssetState : BaseDbModel
{
    /// <summary>
    /// Column names, for queries.
    /// </summary>
    public static string ASSET_ID_COLUMN = "assetId";
    public static string NAME_COLUMN = "name";

    private Asset _asset;

    #region Columns
    [PrimaryKey]
    public int id { get; set; }

    public string assetId { get; set; }

    public string name { get; set; }
    #endregion

    /// <summary>
    /// The asset of assetId, looked up on first read and kept; not a column.
    /// </summary>
    [Ignore]
    public Asset asset
    {
        get
        {
            if (_asset == null)
            {
                _asset = DatabaseHelper.GetAsset(assetId);
            }
            return _asset;
        }
    }

    public AssetState()
    {
    }

    /// <summary>
    /// The state's property of that name at that level read as an int; 0 when there is no such row.
    /// </summary>
    public int GetIntProperty(string propertyName, int level)
    {
        string value = GetPropertyValue(propertyName, level);
        return (value != null) ? int.Parse(value, CultureInfo.InvariantCulture) : 0;
    }

    /// <summary>
    /// The state's property of that name at that level read as a float; 0 when there is no such row.
    /// </summary>
    public float GetFloatProperty(string propertyName, int level)
    {
        string value = GetPropertyValue(propertyName, level);
        return (value != null) ? float.Parse(value, CultureInfo.InvariantCulture) : 0f;
    }

    private string GetPropertyValue(string propertyName, int level)
    {
        KDbQuery<AssetStateProperty> query = new KDbQuery<AssetStateProperty>(
            new DbOpEq("assetStateId", id),
            new DbOpEq("name", propertyName),
            new DbOpEq("level", level));
        AssetStateProperty property = Manager<DatabaseManager>.GetInstance().GetDbHelper().QueryForFirst(query);
        return (property != null) ? property.value : null;
    }
}
