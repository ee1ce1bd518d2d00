using System.Collections.Generic;

/// <summary>
/// First in, first out queue of the commands the field states push for the view to play.
/// </summary>
public class CommandsQueue
{
    private static CommandsQueue _instance;

    private readonly Queue<ICommand> _commands = new Queue<ICommand>();

    public static CommandsQueue Instance
    {
        get { return _instance ?? (_instance = new CommandsQueue()); }
    }

    public bool IsFree
    {
        get { return _commands.Count == 0; }
    }

    public void Push(ICommand command)
    {
        _commands.Enqueue(command);
    }

    public ICommand Pop()
    {
        return _commands.Dequeue();
    }

    public void Clear()
    {
        _commands.Clear();
    }
}
