using System.Globalization;
using SimpleSQL;
using KiwiCommonDatabase;

/// <summary>
/// A catalogue asset (a character, an ability, ...), keyed by its string id. Its named values are AssetProperty rows.
/// </summary>
public class Asset : BaseDbModel
{
    #region Columns
    [PrimaryKey]
    public string id { get; set; }
    #endregion

    public Asset()
    {
    }

    /// <summary>
    /// The asset's property of that name read as a float; 0 when the asset has no such property.
    /// </summary>
    public float GetFloatProperty(string name)
    {
        AssetProperty property = AssetProperty.GetProperty(id, name);
        return (property != null) ? float.Parse(property.value, CultureInfo.InvariantCulture) : 0f;
    }
}
