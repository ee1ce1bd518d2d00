/// <summary>
/// Starts a FileDownloader on its background thread and reposts its success and error results onto
/// the ActionQueue, so the caller's callbacks run later in the queue's Update on the main thread.
/// </summary>
public class DownloadService
{
    public delegate void DownloadCallback(object data);

    /// <summary>
    /// Stored per service instance, so a later Download call on the same instance replaces them.
    /// </summary>
    private DownloadCallback _clientSuccessCallBack;
    private DownloadCallback _clientErrorCallBack;
    private readonly ActionQueue _actionQueue;
    private readonly FileDownloader _fileDownloader = new FileDownloader();

    public DownloadService(ActionQueue actionQueue)
    {
        _actionQueue = actionQueue;
    }

    public DownloadOperation Download(string url, string folderToSave, string fileName, int startFromByte, DownloadCallback onSuccessCallBack, DownloadCallback onErrorCallBack)
    {
        DebugUtils.Log("Start downloading from "+url+" and from byte position "+startFromByte, DebugLevel.Debug);
        _clientErrorCallBack = onErrorCallBack;
        _clientSuccessCallBack = onSuccessCallBack;
        _fileDownloader.Download(url, folderToSave, fileName, startFromByte, OnSuccess, OnError);
        return new DownloadOperation(_fileDownloader);
    }

    public DownloadOperation Download(string url, string folderToSave, DownloadCallback onSuccessCallBack, DownloadCallback onErrorCallBack)
    {
        // A null file name makes the downloader take the name from the URL path, and the download
        // starts at byte 0.
        return Download(url, folderToSave, null, 0, onSuccessCallBack, onErrorCallBack);
    }

    private void OnSuccess(object downloadResponse)
    {
        _actionQueue.AddAction(() => { _clientSuccessCallBack(downloadResponse); });
    }

    private void OnError(object downloadResponse)
    {
        _actionQueue.AddAction(() => { _clientErrorCallBack(downloadResponse); });
    }
}
