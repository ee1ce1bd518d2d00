/*
 * Handles activation of a cross-type candy by clearing a square of cells around it on a 9x9 grid.
 * It uses the shared rectangle scan and supports a candy that fires twice. The result is a destroy
 * command plus the specials and cells to process, packaged with the given effect.
 */
using System;
using System.Collections.Generic;

public abstract class BaseCrossCandyMatcher : BaseCandyMatcher
{
    protected static SpecialCandyMatchInfo ProcessCrossActivation(ICandy candy, Index2D candyIndex, ICandyField field, int radius, PlayEffectCommand effectCommand)
    {
        // Bounds are clamped to 0..8; a candy at (1,7) with radius 2 covers x 0..3 and y 5..8.
        int xFrom = Math.Max(0, candyIndex.x - radius);
        int xTo = Math.Min(8, candyIndex.x + radius);
        int yFrom = Math.Max(0, candyIndex.y - radius);
        int yTo = Math.Min(8, candyIndex.y + radius);
        List<Index2D> indxesForRemove = new List<Index2D>();
        List<Index2D> specialCandies = new List<Index2D>();
        List<Index2D> cellsToProcess = new List<Index2D>();
        ProcessInvolvedCandies(field, candyIndex, xFrom, xTo, yFrom, yTo, indxesForRemove, specialCandies, cellsToProcess);

        ITwoActivationCandy twoActivationCandy = candy as ITwoActivationCandy;
        (candy as ITwoActivationCandy).ActivationIndex++;
        if (twoActivationCandy.ActivationIndex == 1)
        {
            indxesForRemove.Remove(candyIndex);
            specialCandies.Add(candyIndex);
        }

        // Removal is tagged as a Cross source with its centre, the base regular-candy score and
        // the radius.
        DestroyItemsCommand destroyCommand = new DestroyItemsCommand(indxesForRemove, new DestroyItemsCommand.RemoveSource(DestroyItemsCommand.RemoveSources.Cross, candyIndex, GameplaySettingsProvider.Instnace.ScoresValues.BaseRemoveRegularCandyScore, radius));

        return new SpecialCandyMatchInfo(effectCommand, destroyCommand, specialCandies, cellsToProcess, null, null);
    }


}
