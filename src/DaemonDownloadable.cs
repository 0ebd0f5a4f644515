/*
 * Queues a bundle-only download at a given priority. When it completes, the callback records it in
 * the database instead of loading an asset.
 */
using DownloadManager;
using UnityEngine;

public class DaemonDownloadable : DownloadableAsset
{
    public DaemonDownloadable(string bundleName, int priority)
        : base(bundleName, null, priority, new DownloadProgressObserver.DownloadCallback(OnDownloadComplete), null)
    {
    }

    public static void OnDownloadComplete(string bundleName, string assetName, params object[] options)
    {
        // The bundle name is bound as a parameter; only the status value is concatenated into the
        // SQL.
        string sql = "update PendingDownload set status = " + 2 + " where bundleName = ?";
        Manager<DatabaseManager>.GetInstance().GetDbHelper().ExecuteSql(sql, bundleName);
    }

    public override bool IsLoadOnComplete()
    {
        return false;
    }
}
