/*
 * Command listing special-candy spawn infos; the parameterless constructor makes an empty list,
 * while the other keeps the caller's list by reference, so Add modifies it.
 */
using System.Collections.Generic;

public class SpawnCandiesCommand : ICommand
{
    private readonly List<SpawnSpecialCandyInfo> _spawnInfos;

    public List<SpawnSpecialCandyInfo> SpawnInfos { get { return _spawnInfos; } }

    public SpawnCandiesCommand()
    {
        _spawnInfos = new List<SpawnSpecialCandyInfo>();
    }

    public SpawnCandiesCommand(List<SpawnSpecialCandyInfo> spawnInfos)
    {
        _spawnInfos = spawnInfos;
    }

    public void Add(SpawnSpecialCandyInfo info)
    {
        _spawnInfos.Add(info);
    }
}
