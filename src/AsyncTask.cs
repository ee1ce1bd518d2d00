using System;
using System.Threading;

/// <summary>
/// Runs its action on a worker thread; TaskManager sees it done once the thread ends and calls
/// onComplete back on the main thread.
/// </summary>
public class AsyncTask : ITask
{
    private readonly Thread _thread;

    public AsyncTask(Action action, ThreadPriority priority)
    {
        _thread = new Thread(() =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        });
        _thread.Priority = priority;
        _thread.IsBackground = true;
    }

    public bool IsDone
    {
        get { return !_thread.IsAlive; }
    }

    public void Start()
    {
        _thread.Start();
    }

    public void Update()
    {
    }

    public void Finished()
    {
    }
}
