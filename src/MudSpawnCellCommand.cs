/// <summary>
/// Command placing a cell at SpawnIndex, recording a source index alongside it.
/// </summary>
public class MudSpawnCellCommand : ICommand
{
    public Index2D SourceIndex;
    public Index2D SpawnIndex;
    public ICell Cell;

    public MudSpawnCellCommand(Index2D sourceIndex, Index2D spawnIndex, ICell cell)
    {
        SourceIndex = sourceIndex;
        SpawnIndex = spawnIndex;
        Cell = cell;
    }
}
