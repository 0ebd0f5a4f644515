using SimpleSQL;
using KiwiCommonDatabase;

/// <summary>
/// A resource of the catalogue (xp, gold, ...: see DbResourceHelper), spent by costs and granted by rewards.
/// </summary>
public class DbResource : BaseDbModel
{
    #region Columns
    [PrimaryKey]
    public string id { get; set; }
    #endregion

    public DbResource()
    {
    }
}
