using System;

/// <summary>
/// Runs its action once, on Start, and is done right after.
/// </summary>
public class RunActionTask : ITask
{
    private readonly Action _action;

    public RunActionTask(Action action)
    {
        _action = action;
    }

    public bool IsDone { get; private set; }

    public void Start()
    {
        _action();
        IsDone = true;
    }

    public void Update()
    {
    }

    public void Finished()
    {
    }
}
