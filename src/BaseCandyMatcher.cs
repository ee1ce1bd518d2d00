/*
 * Supplies the shared removal-scanning logic for candy matchers, while the default OnCandyMatched
 * produces no special match info. ProcessInvolvedCandies walks a rectangle of cells. It records
 * every cell it visits for later processing, then passes each one to ProcessInvolvedCandy. That
 * method sorts the cell's candy into the removal list or the list of special candies to
 * chain-activate.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseCandyMatcher : ICandyMatcher
{
    public virtual SpecialCandyMatchInfo OnCandyMatched(ICandy candy, Index2D candyIndex, ICandyField field, ILevelProvider levelProvider)
    {
        return null;
    }

    protected static void ProcessInvolvedCandy(Index2D index, Index2D activatorIndex,
        ICandyField field,
        List<Index2D> indexesForRemove,
        List<Index2D> specialCandies)
    {
        ICandy candyForRemove = field.Candies.GetItem(index);
        ICell cell = field.Cells.GetItem(index);

        // Empty, indestructible or locked cells are skipped here, but the caller has already added
        // them to cellsToProcess.
        if (candyForRemove == null || !candyForRemove.IsDestoyable || cell.IsLockedForActions)
        {
            return;
        }

        // A special candy other than the activator is queued for activation only if not yet
        // activated, and already-activated ones are left alone; the activator itself falls through
        // to removal.
        if (candyForRemove is ISpecialCandy && index != activatorIndex)
        {
            if (!(candyForRemove as ISpecialCandy).IsActivated)
            {
                specialCandies.Add(index);
            }
        }
        else
        {
            indexesForRemove.Add(index);
        }
    }

    protected static void ProcessInvolvedCandies(
        ICandyField field, Index2D activatorIndex,
        int xFrom, int xTo, int yFrom, int yTo,
         List<Index2D> indexesForRemove,
         List<Index2D> specialCandies,
         List<Index2D> cellsToProcess)
    {
        // Both bounds are inclusive, so xFrom..xTo with 2..4 visits three columns.
        for (int x = xFrom; x <= xTo; ++x)
        {
            for (int y = yFrom; y <= yTo; ++y)
            {
                Index2D index = new Index2D(x, y);
                cellsToProcess.Add(index);

                ProcessInvolvedCandy(index, activatorIndex, field, indexesForRemove, specialCandies);
            }
        }
    }

}
