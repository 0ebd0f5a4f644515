namespace DownloadManager
{
    /// <summary>
    /// A queued download; nothing makes one yet.
    /// </summary>
    public class DownloadRequest
    {
    }
}
