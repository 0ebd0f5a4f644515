/*
 * Captures a downloadable's callback, bundle name, asset name and parameters when it is
 * constructed. On completion it replays them into that callback without needing the downloadable.
 */
namespace DownloadManager
{
    public class DownloadProgressObserver
    {
        public delegate void DownloadCallback(string bundleName, string assetName, params object[] options);

        private string assetName;
        private DownloadRequest downloadRequest;
        private DownloadCallback callback;
        private string bundleName;
        private object[] options;

        public DownloadProgressObserver(IDownloadable downloadable)
        {
            callback = downloadable.GetCallback();
            bundleName = downloadable.GetBundleName();
            assetName = downloadable.GetAssetName();
            options = downloadable.GetParams();
        }

        public void OnComplete()
        {
            // Passes the values captured at construction; the downloadable is not asked again.
            callback(bundleName, assetName, options);
        }

        public void OnFailure()
        {
        }
    }
}
