/*
 * Command carrying a list of field indexes to show as a hint, held by reference.
 */
using System.Collections.Generic;

public class HintStartCommand : ICommand
{
    readonly List<Index2D> _hint;

    public HintStartCommand(List<Index2D> hint)
    {
        _hint = hint;
    }

    public List<Index2D> Hint  { get { return _hint; } }
}
