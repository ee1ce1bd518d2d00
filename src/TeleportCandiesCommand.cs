/*
 * Command listing teleport moves as from/to index pairs. The parameterless and single-pair
 * constructors create a fresh list, while the list-taking one keeps the caller's list by
 * reference, so Append then adds to it. TeleportRecords returns the live list.
 */
using System.Collections.Generic;

public class TeleportCandiesCommand : ICommand
{
    private List<KeyValuePair<Index2D, Index2D>> _teleportRecords;

    public TeleportCandiesCommand(List<KeyValuePair<Index2D, Index2D>> teleportRecords)
    {
        _teleportRecords = teleportRecords;
    }

    public TeleportCandiesCommand()
    {
        _teleportRecords = new List<KeyValuePair<Index2D, Index2D>>();
    }

    public TeleportCandiesCommand(Index2D from, Index2D to)
    {
        _teleportRecords = new List<KeyValuePair<Index2D, Index2D>>();
        Append(from, to);
    }

    public void Append(Index2D from, Index2D to)
    {
        _teleportRecords.Add(new KeyValuePair<Index2D, Index2D>(from, to));
    }

    public List<KeyValuePair<Index2D, Index2D>> TeleportRecords { get { return _teleportRecords; } }
}
