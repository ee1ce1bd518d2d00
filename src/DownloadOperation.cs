/// <summary>
/// Wraps one FileDownloader, exposing its byte counts, error and abort state and passing Abort,
/// Pause and Resume on to it.
/// </summary>
public class DownloadOperation
{
    private readonly FileDownloader _downloader;

    public DownloadOperation(FileDownloader downloader)
    {
        _downloader = downloader;
    }

    /// <summary>
    /// Returned progress value from 0 to 1
    /// </summary>
    public float Progress
    {
        // Both counts include any bytes already on disk when resuming, so a resume from byte 400
        // of 1000 starts at 0.4.
        get { return _downloader.TotalBytes <= 0 ? 0 : (float)DownloadedFileBytes / (float)TotalFileBytes; }
    }

    public int TotalFileBytes
    {
        get { return _downloader.TotalBytes; }
    }

    public int DownloadedFileBytes
    {
        get { return _downloader.BytesReaded; }
    }

    public bool IsDone
    {
        get { return TotalFileBytes > 0 && DownloadedFileBytes >= TotalFileBytes; }
    }

    public bool IsAborted
    {
        get { return _downloader.IsAborted; }
    }

    public bool IsError
    {
        get { return _downloader.Error != null; }
    }

    public string Error
    {
        get { return _downloader.Error; }
    }

    public void Abort()
    {
        _downloader.Abort();
    }

    /// <summary>
    /// Pausing only stops the downloader's read loop; its streams stay open.
    /// </summary>
    public void Pause()
    {
        _downloader.SetPaused(true);
    }

    public void Resume()
    {
        _downloader.SetPaused(false);
    }
}
