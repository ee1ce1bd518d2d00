/*
 * Holds one bundle download request: where to save it, the byte offset to resume from, an expected
 * MD5, and the callbacks the download service invokes on completion, error, start and abort.
 */
using System;

public class DownloadBundleTask
{
    public delegate void SetValueDelegate(int value);

    public BundleInfo BundleInfo;
    public string PathToSave;
    /// <summary>
    /// Resume offset in bytes. The service writes the offset it has reached here when the
    /// application is paused.
    /// </summary>
    public int CurrentBytesDownloaded;

    public SetValueDelegate OnDownloaded;
    public Action OnError;
    public SetValueDelegate SaveProgressOnAbort;
    public Action OnDownloadingStarted;
    public string Md5;

    public DownloadBundleTask(BundleInfo bundleInfo, string pathToSave, SetValueDelegate onDownloaded,
        SetValueDelegate saveProgressOnAbort, string md5, int currentBytesDownloaded = 0, Action onError = null, Action onDownloadingStarted = null)
    {
        BundleInfo = bundleInfo;
        PathToSave = pathToSave;
        OnDownloaded = onDownloaded;
        SaveProgressOnAbort = saveProgressOnAbort;
        CurrentBytesDownloaded = currentBytesDownloaded;
        OnError = onError;
        OnDownloadingStarted = onDownloadingStarted;
        Md5 = md5;
    }
}
