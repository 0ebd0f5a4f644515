using SimpleSQL;
using KiwiCommonDatabase;

/// <summary>
/// A category of catalogue assets (see AssetCategoryEnum).
/// </summary>
public class AssetCategory : BaseDbModel
{
    #region Columns
    [PrimaryKey]
    public string id { get; set; }
    #endregion

    public AssetCategory()
    {
    }
}
