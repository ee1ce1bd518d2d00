/*
 * A command that lists the board indexes whose special candies are activated. It keeps the given
 * list itself, or an empty one, and Append grows it.
 */
using System.Collections.Generic;

public class ActivateSpecialCandiesCommand : ICommand
{
    public readonly List<Index2D> Indexes;

    public ActivateSpecialCandiesCommand() : this(new List<Index2D>())
    {
    }

    public ActivateSpecialCandiesCommand(List<Index2D> indexes)
    {
        Indexes = indexes;
    }

    public void Append(Index2D index)
    {
        Indexes.Add(index);
    }
}
