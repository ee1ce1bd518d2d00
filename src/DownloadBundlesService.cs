/*
 * Downloads bundles one at a time in a persistent singleton. DownloadAssetBundle starts a task at
 * once if nothing is active and queues it otherwise, and each finished task pulls the next one
 * from the front of the queue. Each task gets its own DownloadService, whose callbacks arrive
 * through ActionQueue, so completion, MD5 checking and error handling run in Update on the main
 * thread. Byte totals, progress and the remaining-time estimate come from finished bundle sizes,
 * the active operation's progress and the time accumulated in Update. Pause, application pause and
 * quit suspend or abort the active operation and report the bytes reached through the task's
 * SaveProgressOnAbort.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DownloadBundlesService : AdvancedBehaviour
{
    /// <summary>
    /// Pairs the active task with its running operation. Operation is set right after construction
    /// in DownloadAssetBundle.
    /// </summary>
    private class DownloadableBundleInfo
    {
        public readonly DownloadBundleTask BundleTask;
        public DownloadOperation Operation;

        public DownloadableBundleInfo(DownloadBundleTask task)
        {
            BundleTask = task;
        }
    }

    private static DownloadBundlesService _instance;
    private DownloadableBundleInfo _currentDownloadablePackage;
    private readonly List<DownloadBundleTask> _downloadQueue = new List<DownloadBundleTask>();
    /// <summary>
    /// Byte offset the active bundle resumed from, used to turn its progress into bytes.
    /// </summary>
    private int _startPackageFromByte;
    /// <summary>
    /// Seconds of active downloading. It grows only while there is work, nothing is paused and no
    /// error is set, and it is reset when the queue empties.
    /// </summary>
    private float _downloadTime;
    private long _totalBytesDownloaded;
    /// <summary>
    /// Consecutive failures of the current task. A success resets it to 0.
    /// </summary>
    private int _errorsCount;

    private bool _isPaused;
    /// <summary>
    /// Task aborted by an application pause and restarted when the application resumes.
    /// </summary>
    private DownloadBundleTask _packageToRestore;

    public static DownloadBundlesService Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("DownloadBundlesService");
                _instance = go.AddComponent<DownloadBundlesService>();
            }
            return _instance;
        }
    }

    public long TotalBytesDownloaded
    {
        get
        {
            // Example: a 1000-byte bundle resumed from byte 400 with Operation.Progress 0.5 adds
            // 0.5 * 600 = 300 bytes to the sizes of the bundles already finished.
            long currentPackageDownloadedBytes = _currentDownloadablePackage != null ? 
                (long)(_currentDownloadablePackage.Operation.Progress * 
                    (_currentDownloadablePackage.BundleTask.BundleInfo.BundleSize - _startPackageFromByte)) : 0;
            return _totalBytesDownloaded + currentPackageDownloadedBytes;
        }
    }

    public long TotalBytesNotDownloaded
    {
        get
        {
            long currentPackageNotDownloadedBytes = _currentDownloadablePackage != null ? 
                _currentDownloadablePackage.BundleTask.BundleInfo.BundleSize - (long) (_currentDownloadablePackage.Operation.Progress * 
                    (_currentDownloadablePackage.BundleTask.BundleInfo.BundleSize - _startPackageFromByte)) : 0;
            // Queued tasks count with their full BundleSize.
            foreach (var info in _downloadQueue)
            {
                currentPackageNotDownloadedBytes += info.BundleInfo.BundleSize;
            }

            return currentPackageNotDownloadedBytes;
        }
    }

    public float TotalProgress
    {
        get
        {
            long totalDownloaded = TotalBytesDownloaded;
            if(TotalBytesNotDownloaded + TotalBytesDownloaded == 0)
                return 0;
            // Example: 300 bytes downloaded and 900 not downloaded gives 300 / 1200 = 0.25.
            return Mathf.Max(0, (float)totalDownloaded / (totalDownloaded + TotalBytesNotDownloaded));
        }
    }

    public float ApproximateLeftTime
    {
        get
        {
            if(!HasWork)
                return 0;
            // Scales the elapsed time by remaining bytes over downloaded bytes. For example, 6
            // seconds for 300 bytes with 900 bytes left gives 18 seconds.
            return (float) ((double) TotalBytesNotDownloaded * _downloadTime / TotalBytesDownloaded);
        }
    }

    public bool HasWork
    {
        get { return _currentDownloadablePackage != null || _downloadQueue.Count > 0; }
    }

    public string Error { get; private set; }

    public bool IsError
    {
        get { return Error != null; } 
    }

    public float CurrentBundleProgress
    {
        get { return _currentDownloadablePackage != null ? _currentDownloadablePackage.Operation.Progress : 0; }
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Runs from the success callback after the MD5 check. The reported size is read before
    /// _currentDownloadablePackage is cleared.
    /// </summary>
    private void OnPackageDownloaded(DownloadBundleTask task)
    {
        if (task.OnDownloaded != null)
        {
            task.OnDownloaded(_currentDownloadablePackage.Operation.TotalFileBytes);
        }       
        _totalBytesDownloaded += task.BundleInfo.BundleSize;
        _errorsCount = 0;

        _currentDownloadablePackage = null;
        // While paused, the queue does not advance until Resume starts the next task.
        if (!IsPaused)
        {
            StartDownloadNextBundleFromQueue();
        }

        // Once the last task ends, the byte total and timer start over for the next batch.
        if (!HasWork)
        {
            _downloadTime = 0;
            _totalBytesDownloaded = 0;
        }
    }

    private void EnqueuePackage(DownloadBundleTask task)
    {
        // Only the queue is checked for the same BundleId, not the task currently downloading.
        if (_downloadQueue.Find(bundleInfo => bundleInfo.BundleInfo.BundleId == task.BundleInfo.BundleId) != null)
        {
            return;
        }
        _downloadQueue.Add(task);
    }

    private void StartDownloadNextBundleFromQueue()
    {
        if (_downloadQueue.Count <= 0)
            return;

        DownloadBundleTask task = _downloadQueue[0];
        _downloadQueue.RemoveAt(0);
        DownloadAssetBundle(task);
    }

    public bool BundleEnqueued(string bundleId)
    {
        return _currentDownloadablePackage != null && _currentDownloadablePackage.BundleTask.BundleInfo.BundleId == bundleId ||
               _downloadQueue.Find(task => task.BundleInfo.BundleId == bundleId) != null;
    }

    /// <summary>
    /// If a task is already active, the new one is queued (or dropped if its BundleId is already
    /// queued), and no start callback fires.
    /// </summary>
    public void DownloadAssetBundle(DownloadBundleTask task)
    {
        if (_currentDownloadablePackage != null)
        {
            EnqueuePackage(task);
            return;
        }

        Error = null;
        _startPackageFromByte = task.CurrentBytesDownloaded;
        _currentDownloadablePackage = new DownloadableBundleInfo(task);
        var downloadService = new DownloadService(ActionQueue.Instance);
        // The first error since the last success or manual restart retries the task automatically.
        // The next error sets Error, aborts the operation and calls the task's OnError, after
        // which IsError stops the timer in Update.
        DownloadService.DownloadCallback onError = data =>
        {
            Debug.LogError("Download error: " + data);
            _errorsCount++;
            if (_errorsCount <= 1)
            {
                //restart automatically
                Debug.LogWarning("Automatic restart downloading current task!");
                RestartCurrentTask(false);
            }
            else
            {
                Debug.LogWarning("Stop downloading, whaiting user action!");
                Error = data.ToString();
                _currentDownloadablePackage.Operation.Abort();
                if (task.OnError != null)
                    task.OnError();
            }
        };
        // The file is saved as BundleId plus ".unity3d" under PathToSave, which is the same path
        // the MD5 check reads.
        _currentDownloadablePackage.Operation = downloadService.Download(task.BundleInfo.BundleUrl,
            task.PathToSave, task.BundleInfo.BundleId + ".unity3d", _startPackageFromByte,
            data =>
            {
                // A null or empty Md5 skips the check. A mismatch counts as a download error.
                if (string.IsNullOrEmpty(task.Md5) || Md5Utils.CheckFileMD5(task.PathToSave + "/" + task.BundleInfo.BundleId+".unity3d", task.Md5))
                {
                    OnPackageDownloaded(task);
                }
                else
                {
                    onError("MD5 check failed for " + task.BundleInfo.BundleId);
                }
            }, onError);

        if (task.OnDownloadingStarted != null)
        {
            task.OnDownloadingStarted();
        }
    }

    /// <summary>
    /// With no active download, only the flag is set, and Resume then starts the next queued task.
    /// </summary>
    public void Pause()
    {
        if (_isPaused)
            return;
        _isPaused = true;

        if (_currentDownloadablePackage == null)
            return;
        _currentDownloadablePackage.Operation.Pause();
    }

    public void Resume()
    {
        if (!_isPaused)
            return;
        _isPaused = false;

        if (_currentDownloadablePackage == null)
        {
            StartDownloadNextBundleFromQueue();
            return;
        }
        _currentDownloadablePackage.Operation.Resume();
    }

    /// <summary>
    /// Reports the bytes reached through SaveProgressOnAbort, aborts, and starts the same task
    /// again from its CurrentBytesDownloaded, which this method leaves unchanged. The automatic
    /// retry passes false so that the error count keeps growing.
    /// </summary>
    public void RestartCurrentTask(bool resetErrorsCount = true)
    {
        if (_currentDownloadablePackage == null)
        {
            return;
        }
        if (resetErrorsCount)
            _errorsCount = 0;

        DownloadBundleTask task = _currentDownloadablePackage.BundleTask;
        if (_currentDownloadablePackage.BundleTask.SaveProgressOnAbort != null)
            _currentDownloadablePackage.BundleTask.SaveProgressOnAbort(_currentDownloadablePackage.Operation.DownloadedFileBytes);
        _currentDownloadablePackage.Operation.Abort();
        // Clearing the active package first makes DownloadAssetBundle start the task instead of
        // queueing it.
        _currentDownloadablePackage = null;
        DownloadAssetBundle(task);
    }

    public bool IsPaused
    {
        get { return _isPaused; }
    }

    void Update()
    {
        if (HasWork && !IsPaused && !IsError)
        {
            _downloadTime += Time.unscaledDeltaTime;
        } 
    }

    private void SaveDownloadProgressAndAbortCurrentTask()
    {
        if (_currentDownloadablePackage == null)
            return;

        DebugUtils.Log("Save progress", DebugLevel.Debug);
        if (_currentDownloadablePackage.BundleTask.SaveProgressOnAbort != null)
        {
            _currentDownloadablePackage.BundleTask.SaveProgressOnAbort(_currentDownloadablePackage.Operation.DownloadedFileBytes);
        }
        _currentDownloadablePackage.Operation.Abort();
        _currentDownloadablePackage = null;
    }

    // ReSharper disable once InconsistentNaming
    void OnApplicationPause(bool pauseStatus)
    {
        // An application pause or resume overwrites the flag set by Pause and Resume.
        _isPaused = pauseStatus;
        if (pauseStatus)
        {
            if (_currentDownloadablePackage == null)
                return;

            // Storing the byte count reached in the task makes the restart on resume continue from
            // there.
            _packageToRestore = _currentDownloadablePackage.BundleTask;
            _packageToRestore.CurrentBytesDownloaded = _currentDownloadablePackage.Operation.DownloadedFileBytes;

            SaveDownloadProgressAndAbortCurrentTask();
        }
        else
        {
            if (_packageToRestore == null)
                return;
            // Goes through DownloadAssetBundle, so the task starts at once if nothing else is
            // active and is queued otherwise.
            DownloadAssetBundle(_packageToRestore);
            _packageToRestore = null;
        }
    }

    void OnApplicationQuit()
    {
        SaveDownloadProgressAndAbortCurrentTask();
    }

    /// <summary>
    /// Matches the task by reference. A queued task is removed, while the active one is aborted
    /// without starting the next queued task.
    /// </summary>
    public void CancelDownloadAssetBundle(DownloadBundleTask task)
    {
        if (_currentDownloadablePackage == null || _currentDownloadablePackage.BundleTask != task)
        {
            _downloadQueue.Remove(task);
        }
        else
        {
            if (_currentDownloadablePackage != null)
            {
                _currentDownloadablePackage.Operation.Abort();
                _currentDownloadablePackage = null;
            }
        }
    }
}
