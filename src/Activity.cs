using SimpleSQL;
using KiwiCommonDatabase;

/// <summary>
/// An activity of the catalogue.
/// </summary>
public class Activity : BaseDbModel
{
    #region Columns
    [PrimaryKey]
    public string id { get; set; }
    #endregion

    public Activity()
    {
    }
}
