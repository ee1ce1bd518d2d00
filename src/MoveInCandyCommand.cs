/*
 * Command bringing one candy in from a spawn index to a target index, with a timeout, intermediate
 * indexes held by reference and a move-out flag defaulting to false.
 */
using System.Collections.Generic;

public class MoveInCandyCommand : ICommand
{
    public ICandy Candy;
    public Index2D SpawnIndex;
    public Index2D TargetIndex;
    public float Timeout;
    public bool MoveOutCandy;
    public List<Index2D> IntermediateIndexes;

    public MoveInCandyCommand(ICandy candy, Index2D spawnIndex, Index2D targetIndex, float timeout,
                              List<Index2D> intermediateIndexes, bool moveOut = false)
    {
        Candy = candy;
        SpawnIndex = spawnIndex;
        TargetIndex = targetIndex;
        Timeout = timeout;
        IntermediateIndexes = intermediateIndexes;
        MoveOutCandy = moveOut;
    }
}
