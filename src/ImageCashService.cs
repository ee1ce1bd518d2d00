/*
 * Fetches textures by URL, keeping a disk copy under persistentDataPath whose path is stored in
 * PlayerPrefs under the prefixed URL. Loads run one at a time through TaskManager. The first
 * request starts immediately and sets _taskIsStarted, later ones wait in _tasksQueue, and each
 * completion handler starts the next queued task or clears the flag. A cached file that fails to
 * load falls back to downloading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ImageCashService
{
    private const string UrlCashKeyPrfix = "cash_";
    private const string CashSubFolder = "/ImagesCash/";

    private struct TaskQueueWrapper
    {
        public readonly ITask Task;
        public readonly Action<ITask> OnCompleate;
        public TaskQueueWrapper(ITask task, Action<ITask> onCompleate)
        {
            Task = task;
            OnCompleate = onCompleate;
        }
    }

    private static bool _taskIsStarted = false;
    /// <summary>
    /// Pending loads run in FIFO order; shared by both the cached-load and download paths.
    /// </summary>
    private static readonly List<TaskQueueWrapper> _tasksQueue = new List<TaskQueueWrapper>();

    public static bool TextureIsCashed(string url)
    {
        return PlayerPrefs.HasKey(UrlCashKeyPrfix + url);
    }

    public static void GetTexture(string url, Action<Texture2D> callback)
    {
        // A null or empty URL returns without ever calling the callback.
        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        if (TextureIsCashed(url))
        {
            LoadFromCash(url, callback);
        }
        else
        {
            LoadAndCash(url, callback);
        }
    }

    public static void StopAllLoading()
    {
        // Only waiting loads are dropped; a task already running still completes and invokes its
        // callback.
        _tasksQueue.Clear();
    }

    private static void LoadFromCash(string url, Action<Texture2D> callback)
    {
        var task = new WWWLoaderTask("file://" + PlayerPrefs.GetString(UrlCashKeyPrfix + url));
        var completeHandle = new Action<ITask>((finishedTask) =>
            {
                var loader = (finishedTask as WWWLoaderTask);

                if (loader.IsError || loader.Loader.texture == null)
                {
                    // _taskIsStarted is still true here, so the download is queued behind any
                    // waiting loads rather than started at once.
                    LoadAndCash(url, callback);
                }
                else
                {
                    var texture = loader.Loader.texture;
                    texture.name = url;
                    callback(texture);
                }

                RunTaskFromQueue();
            });

        if (!_taskIsStarted)
        {
            TaskManager.Instance.AddTask(task, 0, completeHandle, TaskManager.TimeoutMode.Unscaled);
            _taskIsStarted = true;
        }
        else
        {
            _tasksQueue.Add(new TaskQueueWrapper(task, completeHandle));
        }
    }

    private static void LoadAndCash(string url, Action<Texture2D> callback)
    {
        var saveFolder = Application.persistentDataPath + CashSubFolder;
        if (!System.IO.Directory.Exists(saveFolder))
        {
            System.IO.Directory.CreateDirectory(saveFolder);
        }

        string fileName = saveFolder + url.Replace('/', '_').Replace(':', '_').Replace('?', '_').Replace('&', '_').Replace('=', '_');

        Debug.Log("Cash image to: " + fileName);

        var task = new WWWLoaderTask(url, fileName);

        var completeHandle = new Action<ITask>((finishedTask) =>
            {
                var wwwTask = (finishedTask as WWWLoaderTask);
                // On failure no PlayerPrefs key is written, so the next request downloads again,
                // and the callback is not called.
                if (!wwwTask.IsError && wwwTask.Loader.texture != null)
                {
                    PlayerPrefs.SetString(UrlCashKeyPrfix + url, fileName);
                    var texture = (finishedTask as WWWLoaderTask).Loader.texture;
                    texture.name = url;
                    callback(texture);
                }

                RunTaskFromQueue();
            });


        if (!_taskIsStarted)
        {
            TaskManager.Instance.AddTask(task, 0, completeHandle, TaskManager.TimeoutMode.Unscaled);
            _taskIsStarted = true;
        }
        else
        {
            _tasksQueue.Add(new TaskQueueWrapper(task, completeHandle));
        }
    }

    private static void RunTaskFromQueue()
    {
        if (_tasksQueue.Count > 0)
        {
            // Starting the next task keeps _taskIsStarted true, so new requests keep queuing.
            var taskQueue = _tasksQueue[0];
            TaskManager.Instance.AddTask(taskQueue.Task, 0, taskQueue.OnCompleate, TaskManager.TimeoutMode.Unscaled);
            _tasksQueue.RemoveAt(0);
        }
        else
        {
            // With nothing queued, the flag is cleared so the next GetTexture starts immediately.
            _taskIsStarted = false;
        }
    }
}
