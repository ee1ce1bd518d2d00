/*
 * Runs the works built for a sequence of commands one after another, advancing to the next only
 * after the current one reports done and has been closed.
 */
using System.Collections.Generic;

public class SerialWork : BaseFieldWork
{
    private readonly List<IFieldWork> _works;
    private int _currentWorkIndex;

    public SerialWork(ICandyFieldView fieldView, SerialCommand command) : base(fieldView, command)
    {
        _works = new List<IFieldWork>();

        foreach (var cmd in command.Commands)
        {
            _works.Add(FieldWorkRegistry.CreateWorkForCommand(cmd, fieldView));
        }
    }

    public override void ProcessWork()
    {
        if (IsDone) return;

        var work = _works[_currentWorkIndex];
        work.ProcessWork();

        // The next work is first processed on the following call, and an empty command list is
        // done immediately.
        if (work.IsDone)
        {
            work.CloseWork();
            _currentWorkIndex++;
        }
    }

    public override bool IsDone { get { return _currentWorkIndex >= _works.Count; } }
}
