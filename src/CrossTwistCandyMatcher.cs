/*
 * Clears a three-wide cross centred on the candy: a full-width band of up to three rows, plus up
 * to three columns above and below that band. It then reports a cross-twist effect and a scored
 * destroy command.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrossTwistCandyMatcher : BaseCandyMatcher
{
	public override SpecialCandyMatchInfo OnCandyMatched(ICandy candy, Index2D candyIndex, ICandyField field, ILevelProvider levelProvider)
	{
		List<Index2D> indexesForRemove  = new List<Index2D>();
		List<Index2D> specialCandies    = new List<Index2D>();
		List<Index2D> cellsToProcess    = new List<Index2D>();
		
		// Clamps the three-wide window to indexes 0 through 8, which this code treats as the
		// field's last row and column.
		var minX = Mathf.Max(0, candyIndex.x - 1);
		var maxX = Mathf.Min(8, candyIndex.x + 1);
		var minY = Mathf.Max(0, candyIndex.y - 1);
		var maxY = Mathf.Min(8, candyIndex.y + 1);
        
		ProcessInvolvedCandies(field, candyIndex, 0, 8, minY, maxY, 
            indexesForRemove, specialCandies, cellsToProcess);
			
		// Example at (4,4): the first call covers rows 3 to 5 at every x, and these two calls
		// cover columns 3 to 5 in rows 0 to 2 and 6 to 8.
		ProcessInvolvedCandies(field, candyIndex, minX, maxX, 0, minY - 1, 
            indexesForRemove, specialCandies, cellsToProcess);
			
		ProcessInvolvedCandies(field, candyIndex, minX, maxX, candyIndex.y + 2, 8, 
            indexesForRemove, specialCandies, cellsToProcess);

		var command = new PlayEffectCommand(PlayEffectCommand.Effects.CrossTwistBlow, candyIndex);

		var addScore = new DestroyItemsCommand(
            indexesForRemove, 
            new DestroyItemsCommand.RemoveSource(DestroyItemsCommand.RemoveSources.CrossTwist, candyIndex, GameplaySettingsProvider.Instnace.ScoresValues.BaseRemoveRegularCandyScore)
        );

		return new SpecialCandyMatchInfo(command, addScore, specialCandies, cellsToProcess);
	}
}
