/*
 * Composite command keeping child commands in insertion order; constructors and both Append
 * overloads add to one internal list, and Commands returns that live list.
 */
using System.Collections.Generic;

public class ParallelCommand : ICommand
{
    private readonly List<ICommand> _commands = new List<ICommand>();

    public ParallelCommand() {}

    public ParallelCommand(params ICommand[] commands)
    {
        // An explicit null array makes Array.ForEach throw ArgumentNullException.
        System.Array.ForEach(commands, command =>
        {
            _commands.Add(command);
        });
    }

    public ParallelCommand(IEnumerable<ICommand> commands)
    {
        _commands.AddRange(commands);
    }

    public void Append(ICommand command)
    {
        _commands.Add(command);
    }
    public void Append(IEnumerable<ICommand> commands)
    {
        _commands.AddRange(commands);
    }

    public List<ICommand> Commands { get { return _commands; } }
}
