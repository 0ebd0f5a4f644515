using SimpleSQL;
using KiwiCommonDatabase;

/// <summary>
/// A bundle download waiting to be done; DaemonDownloadable sets status 2 once the bundle has come.
/// </summary>
public class PendingDownload : BaseDbModel
{
    #region Columns
    [PrimaryKey]
    public int id { get; set; }

    public string bundleName { get; set; }

    public int status { get; set; }
    #endregion

    public PendingDownload()
    {
    }
}
