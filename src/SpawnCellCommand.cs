/// <summary>
/// Command placing a given cell at a spawn index.
/// </summary>
public class SpawnCellCommand : ICommand
{
    public Index2D SpawnIndex;
    public ICell Cell;

    public SpawnCellCommand(Index2D spawnIndex, ICell cell)
    {
        SpawnIndex = spawnIndex;
        Cell = cell;
    }
}
