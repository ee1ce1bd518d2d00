/*
 * Composite command holding child commands in insertion order, built like ParallelCommand:
 * constructors and Append add to one internal list, which Commands returns directly.
 */
using System.Collections.Generic;

public class SerialCommand : ICommand
{
    private readonly List<ICommand> _commands = new List<ICommand>();

    public SerialCommand() {}

    public SerialCommand(params ICommand[] commands)
    {
        System.Array.ForEach(commands, command =>
        {
            _commands.Add(command);
        });
    }

    public SerialCommand(IEnumerable<ICommand> commands)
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
