/*
 * Command moving one candy from CandyIndex to TargetIndex with a timeout and optional intermediate
 * indexes held by reference; MoveOutCandy defaults to false.
 */
using System.Collections.Generic;

public class MoveCandyCommand : ICommand
{
    public Index2D CandyIndex;
    public Index2D TargetIndex;
    public float Timeout;
    public bool MoveOutCandy;
    public List<Index2D> IntermediateIndexes;

    public MoveCandyCommand(Index2D candyIndex, Index2D targetIndex, float timeout, List<Index2D> intermediateIndexes, bool moveOut = false)
    {
        CandyIndex = candyIndex;
        TargetIndex = targetIndex;
        Timeout = timeout;
        IntermediateIndexes = intermediateIndexes;
        MoveOutCandy = moveOut;
    }
}
