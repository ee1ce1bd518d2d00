using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs ITasks on the main thread. A task waits out its delay (game time, or real time when
/// Unscaled, which keeps counting while Time.timeScale is 0), then gets Start, Update each frame
/// until IsDone, Finished, and onComplete. Nothing starts inside AddTask.
/// </summary>
public class TaskManager : MonoBehaviour
{
    public enum TimeoutMode
    {
        Scaled,
        Unscaled
    }

    private class Entry
    {
        public ITask Task;
        public float Delay;
        public Action<ITask> OnComplete;
        public TimeoutMode Mode;
        public bool Started;
    }

    private static TaskManager _instance;
    private readonly List<Entry> _tasks = new List<Entry>();

    public static TaskManager Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            GameObject go = new GameObject("TaskManager");
            _instance = go.AddComponent<TaskManager>();
            return _instance;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public void AddTask(ITask task, float delay = 0f, Action<ITask> onComplete = null, TimeoutMode mode = TimeoutMode.Scaled)
    {
        _tasks.Add(new Entry { Task = task, Delay = delay, OnComplete = onComplete, Mode = mode });
    }

    /// <summary>
    /// Drops running and waiting tasks of the type (or derived from it) without calling onComplete.
    /// </summary>
    public void AbortAllTasksOfType(Type type)
    {
        _tasks.RemoveAll(entry => type.IsInstanceOfType(entry.Task));
    }

    private void Update()
    {
        // A copy, because tasks and callbacks add and abort tasks while the list is walked. A task
        // that throws is dropped.
        foreach (var entry in _tasks.ToArray())
        {
            try
            {
                if (_tasks.Contains(entry))
                {
                    Step(entry);
                }
            }
            catch (Exception e)
            {
                _tasks.Remove(entry);
                Debug.LogException(e);
            }
        }
    }

    private void Step(Entry entry)
    {
        if (!entry.Started)
        {
            if (entry.Delay > 0f)
            {
                entry.Delay -= entry.Mode == TimeoutMode.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                return;
            }
            entry.Started = true;
            entry.Task.Start();
        }
        if (!entry.Task.IsDone)
        {
            entry.Task.Update();
            return;
        }
        _tasks.Remove(entry);
        entry.Task.Finished();
        if (entry.OnComplete != null)
        {
            entry.OnComplete(entry.Task);
        }
    }
}
