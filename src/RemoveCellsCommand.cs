/*
 * Command collecting cells to remove, each paired with its field index. The list starts empty,
 * Append adds single pairs or sequences without filtering duplicates, and CellsToRemove exposes
 * the live list rather than a copy.
 */
using System.Collections.Generic;

public class RemoveCellsCommand : ICommand
{
    private readonly List<KeyValuePair<Index2D, ICell>> _cellsToRemove = new List<KeyValuePair<Index2D, ICell>>();
    
    public RemoveCellsCommand() {}

    public RemoveCellsCommand(IEnumerable<KeyValuePair<Index2D, ICell>> cellsToRemove)
    {
        _cellsToRemove.AddRange(cellsToRemove);
    }

    public void Append(Index2D index, ICell cell)
    {
        _cellsToRemove.Add(new KeyValuePair<Index2D, ICell>(index, cell));
    }

    public void Append(IEnumerable<KeyValuePair<Index2D, ICell>> cellsToRemove)
    {
        _cellsToRemove.AddRange(cellsToRemove);
    }

    public List<KeyValuePair<Index2D, ICell>> CellsToRemove { get { return _cellsToRemove; } }
}
