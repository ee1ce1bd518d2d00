/*
 * Command listing filler cells to spawn, each paired with its index, plus a score table per
 * spawned cell; the list-taking constructor keeps the caller's list by reference.
 */
using System.Collections.Generic;

public class SpawnFillerCellsCommand : ICommand
{
    public List<KeyValuePair<Index2D, ICell>> CellsToSpawn;
    public readonly Dictionary<Index2D, int> ScoresForSpawnedCells;

    public SpawnFillerCellsCommand(List<KeyValuePair<Index2D, ICell>> cellsToSpawn)
    {
        CellsToSpawn = cellsToSpawn;
        ScoresForSpawnedCells = new Dictionary<Index2D, int>();
    }

    public SpawnFillerCellsCommand()
    {
        CellsToSpawn = new List<KeyValuePair<Index2D, ICell>>();
        ScoresForSpawnedCells = new Dictionary<Index2D, int>();
    }

    public void Append(List<KeyValuePair<Index2D, ICell>> cellsToSpawn)
    {
        CellsToSpawn.AddRange(cellsToSpawn);
    }

    /// <summary>
    /// Dictionary.Add throws if the index already has a score.
    /// </summary>
    public void AppendScoresForCells(Index2D index, int score)
    {
        ScoresForSpawnedCells.Add(index, score);
    }

    /// <summary>
    /// Unlike the single-entry overload, an already scored index keeps its first value; later
    /// duplicates are skipped, not summed or rejected.
    /// </summary>
    public void AppendScoresForCells(IEnumerable<KeyValuePair<Index2D, int>> scoresForCells)
    {
        foreach (var record in scoresForCells)
        {
            if (!ScoresForSpawnedCells.ContainsKey(record.Key))
                ScoresForSpawnedCells.Add(record.Key, record.Value);
        }
    }
}
