/*
 * Downloads one URL to a file on a background thread, resuming from a byte offset with an HTTP
 * range request when the partial file on disk is long enough. Callers poll BytesReaded and
 * TotalBytes while the thread writes the data in 4096-byte chunks. They can pause the loop with a
 * flag or abort it by closing both streams. _lock keeps Abort, running on another thread, from
 * interleaving with stream setup, chunk writes and the finish. The success callback receives the
 * saved file path and the error callback receives the exception; Clear drops both after an abort
 * or a success.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

public class FileDownloader
{
    private const int BufferSize = 4096;
    /// <summary>
    /// Request timeout in milliseconds, as HttpWebRequest.Timeout expects.
    /// </summary>
    private const int Timeout = 10000;

    private DownloadService.DownloadCallback _successCallBack;
    private DownloadService.DownloadCallback _errorCallBack;

    private string _fileName;
    private string _url;
    private string _saveFilePath;
    private int _startFromByte;

    private int _contentLength;
    /// <summary>
    /// Bytes present in the file so far, counting the resume offset. The download thread writes it
    /// and BytesReaded reads it.
    /// </summary>
    private volatile int _downloadLenght;
    private int _bytesRead;

    private Stream _networkStream;
    private FileStream _fileStream;

    private Thread _downloadThread;
    private volatile bool _isDownloading;
    private readonly object _lock = new object();

    public int BytesReaded
    {
        get
        {
            lock (this)
            {
                return _downloadLenght;
            }
        }
    }

    public int TotalBytes
    {
        get
        {
            lock (this)
            {
                return _contentLength;
            }
        }
    }

    public string Error { get; private set; }

    public bool IsAborted { get; private set; }

    private void SetDownloadedBytes(int value)
    {
        lock (this)
        {
            _downloadLenght = value;
        }
    }

    private void Clear()
    {
        _successCallBack = null;
        _errorCallBack = null;
    }

    public void Download(string url, string saveFilePath, DownloadService.DownloadCallback onSuccess,
        DownloadService.DownloadCallback onError)
    {
        Download(url, saveFilePath, null, 0, onSuccess, onError);
    }

    public void Download(string url, string saveFilePath, string fileName, DownloadService.DownloadCallback onSuccess,
        DownloadService.DownloadCallback onError)
    {
        Download(url, saveFilePath, fileName, 0, onSuccess, onError);
    }

    public void Download(string url, string saveFilePath, string fileName, int startFromByte,
        DownloadService.DownloadCallback onSuccess, DownloadService.DownloadCallback onError)
    {
        // A second call while a download runs is ignored, along with its callbacks.
        if (_isDownloading)
            return;
        _isDownloading = true;
        IsAborted = false;
        _url = url;
        _fileName = fileName;
        _saveFilePath = saveFilePath;
        _startFromByte = startFromByte;
        _successCallBack = onSuccess;
        _errorCallBack = onError;

        _downloadThread = new Thread(OnDownloadThread) { IsBackground = true };
        _downloadThread.Start();
    }

    /// <summary>
    /// Closing the streams under _lock makes a blocked Read on the download thread fail or return,
    /// and the loop then stops because _isDownloading is false. Clear drops the callbacks, so an
    /// exception caused by the closed stream reaches no caller, although Error is still set.
    /// </summary>
    public void Abort()
    {
        IsAborted = true;
        _isDownloading = false;
        lock (_lock)
        {
            if (_networkStream != null)
            {
                _networkStream.Close();
            }
            if (_fileStream != null)
            {
                _fileStream.Close();
            }
            Clear();
        }
    }

    /// <summary>
    /// Sets only a flag. The download thread checks it every 100 ms and keeps its streams open
    /// meanwhile.
    /// </summary>
    public void SetPaused(bool value)
    {
        _isPaused = value;
    }

    private volatile bool _isPaused;
    private string _downloadedFilePath;

    private void OnDownloadThread()
    {
        byte[] buffer = new byte[BufferSize];
        try
        {
            Uri uri = new Uri(_url);
            // Without a given name, the last segment of the URL path is used.
            _fileName = _fileName ?? Path.GetFileName(uri.LocalPath);

            if (!Directory.Exists(_saveFilePath))
            {
                Directory.CreateDirectory(_saveFilePath);
            }
            _downloadedFilePath = _saveFilePath + "/" + _fileName;

            bool fileExist = File.Exists(_downloadedFilePath);
            long fileLenght = fileExist ? new FileInfo(_downloadedFilePath).Length : 0L;
            if (fileLenght < _startFromByte)
            {
                DebugUtils.Log("File len problem, fileLenght = " + fileLenght + " startFromByte = " + _startFromByte, DebugLevel.Debug);
            }
            // The offset is kept only if the existing file holds at least that many bytes. For
            // example, a 300-byte file with offset 500 restarts at 0.
            int startFromByte = fileExist && fileLenght >= _startFromByte ? _startFromByte : 0;
            bool lengthUnknown = false;
            lock (_lock)
            {
                // Abort may have run before the thread got here; checking under _lock keeps a
                // request from being opened afterwards.
                if (IsAborted)
                {
                    return;
                }
                HttpWebRequest request = (HttpWebRequest) WebRequest.Create(_url);
                request.Timeout = Timeout;
                request.AddRange(startFromByte);
                _downloadLenght = startFromByte;

                HttpWebResponse response = (HttpWebResponse) request.GetResponse();
                _networkStream = response.GetResponseStream();
                lengthUnknown = response.ContentLength < 0;
                // The total is the offset plus the bytes the server will send, so resuming at 400
                // with a 600-byte response gives 1000. An unknown length (-1) is settled instead
                // when the stream ends.
                _contentLength = _downloadLenght + Convert.ToInt32(response.ContentLength);
            }
            if (IsAborted)
            {
                return;
            }
            lock (_lock)
            {
                _fileStream = new FileStream(_downloadedFilePath, FileMode.OpenOrCreate);
                // Cuts the file at the offset so the new data is written directly after the kept
                // bytes.
                _fileStream.SetLength(startFromByte);
                if (startFromByte > 0)
                {
                    _fileStream.Seek(startFromByte, SeekOrigin.Begin);
                }
            }
            while (_isDownloading)
            {
                if (_isPaused)
                {
                    Thread.Sleep(100);
                    continue;
                }
                if (lengthUnknown || _downloadLenght < _contentLength)
                {
                    _bytesRead = _networkStream.Read(buffer, 0, buffer.Length);
                    lock (_lock)
                    {
                        // Rechecked after the blocking Read so that no data is written after
                        // Abort.
                        if (!_isDownloading)
                            break;
                        // With a known length, an early end of stream is an error. With an unknown
                        // length it marks the end, and the next pass takes the finish branch.
                        if (_bytesRead == 0)
                        {
                            if (!lengthUnknown)
                                throw new IOException("Connection closed before the full content was received.");
                            lengthUnknown = false;
                            _contentLength = _downloadLenght;
                            continue;
                        }
                        SetDownloadedBytes(_downloadLenght + _bytesRead);
                        _fileStream.Write(buffer, 0, _bytesRead);
                    }
                }
                else
                {
                    lock (_lock)
                    {
                        if (!_isDownloading)
                            break;
                        // The streams are closed under _lock so this cannot interleave with Abort.
                        _fileStream.Close();
                        _networkStream.Close();
                        _isDownloading = false;
                    }
                    SetDownloadedBytes(_contentLength);
                    if (_successCallBack != null)
                        _successCallBack.Invoke(_downloadedFilePath);
                    Clear();
                    break;
                }
            }
        }
        catch (ThreadAbortException)
        {
            Abort();
        }
        catch (Exception exception)
        {
            // The error is recorded and, if the callback is still set, reported before Abort
            // clears the callbacks.
            Error = exception.ToString();
            UnityEngine.Debug.LogError(exception.ToString());
            if (_errorCallBack != null)
                _errorCallBack(exception);
            Abort();
        }
    }
}
