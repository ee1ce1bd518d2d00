/// <summary>
/// Carries a spawned cell together with the cannon's index and the index the cell appears at.
/// </summary>
public class CannonSpawnCellCommand : ICommand
{
    public readonly Index2D CannonIndex;
    public readonly Index2D SpawnIndex;
    public readonly ICell Cell;

    public CannonSpawnCellCommand(Index2D cannonIndex, Index2D spawnIndex, ICell cell)
    {
        CannonIndex = cannonIndex;
        SpawnIndex = spawnIndex;
        Cell = cell;
    }
}
