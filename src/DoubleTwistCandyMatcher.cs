/*
 * Clears the candy's whole row and whole column, then returns a double-twist effect and a destroy
 * command scored at the base regular candy value.
 */
using System.Collections.Generic;

public class DoubleTwistCandyMatcher : BaseCandyMatcher
{
    public override SpecialCandyMatchInfo OnCandyMatched(ICandy candy, Index2D candyIndex, ICandyField field, ILevelProvider levelProvider)
    {
        var indexesForRemove = new List<Index2D>();
        var specialCandies   = new List<Index2D>();
        var cellsToProcess   = new List<Index2D>();

        // The row call already includes the candy's own cell, so the column is split above and
        // below it to cover that cell only once; for a candy at (2,5), rows 0 to 4 and 6 to 8 of
        // column 2 follow.
        ProcessInvolvedCandies(field, candyIndex, 0, 8, candyIndex.y, candyIndex.y, 
            indexesForRemove, specialCandies, cellsToProcess);
			
        ProcessInvolvedCandies(field, candyIndex, candyIndex.x, candyIndex.x, 0, candyIndex.y - 1, 
            indexesForRemove, specialCandies, cellsToProcess);
			
        ProcessInvolvedCandies(field, candyIndex, candyIndex.x, candyIndex.x, candyIndex.y + 1, 8, 
            indexesForRemove, specialCandies, cellsToProcess);

        var command = new PlayEffectCommand(PlayEffectCommand.Effects.DoubleTwistBlow, candyIndex);

        var addScore = new DestroyItemsCommand(
            indexesForRemove, 
            new DestroyItemsCommand.RemoveSource(DestroyItemsCommand.RemoveSources.DoubleTwist, candyIndex, GameplaySettingsProvider.Instnace.ScoresValues.BaseRemoveRegularCandyScore)
        );
        
        return new SpecialCandyMatchInfo(command, addScore, specialCandies, cellsToProcess);
    }
}
