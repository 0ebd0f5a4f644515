/*
 * Every value is fixed in the constructor and has no setter; the getters hand the bundle, asset,
 * callback and options back to whatever takes an IDownloadable, and subclasses can override
 * IsLoadOnComplete, which is true here.
 */
using DownloadManager;

/// <summary>
/// A bundle (and optionally one asset in it) to download, with the callback to run when it arrives.
/// </summary>
public class DownloadableAsset : IDownloadable
{
    protected string m_BundleName;
    protected string m_AssetName;
    protected int m_Priority;
    protected DownloadProgressObserver.DownloadCallback m_Callback;
    protected object[] m_Options;

    public DownloadableAsset(string bundleName, string assetName, int priority, DownloadProgressObserver.DownloadCallback callback, object[] options)
    {
        m_BundleName = bundleName;
        m_AssetName = assetName;
        m_Priority = priority;
        m_Callback = callback;
        m_Options = options;
    }

    public virtual bool IsLoadOnComplete()
    {
        return true;
    }

    public DownloadProgressObserver.DownloadCallback GetCallback()
    {
        return m_Callback;
    }

    public string GetBundleName()
    {
        return m_BundleName;
    }

    public string GetAssetName()
    {
        return m_AssetName;
    }

    /// <summary>
    /// Returns the same array the constructor was given, so later changes made through either
    /// reference show in both.
    /// </summary>
    public object[] GetParams()
    {
        return m_Options;
    }
}
