/*
 * Collects cells to add, keyed by index; Add throws on a repeated index.
 */
using System.Collections.Generic;

public class AddCellsCommand : ICommand
{
    public readonly Dictionary<Index2D, ICell> Cells = new Dictionary<Index2D, ICell>();

    public void Add(Index2D index, ICell cell)
    {
        Cells.Add(index, cell);
    }
}
