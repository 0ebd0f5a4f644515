/*
 * Supplies what a download needs: bundle name, asset name, parameters and a callback.
 */
namespace DownloadManager
{
    public interface IDownloadable
    {
        DownloadProgressObserver.DownloadCallback GetCallback();
        string GetBundleName();
        string GetAssetName();
        object[] GetParams();
    }
}
