/*
 * Clears one full line through a twist candy, a row if it is horizontal and a column otherwise,
 * and plays the matching blow effect with a scored destroy command.
 */
using System.Collections.Generic;

public class TwistCandyMatcher : BaseCandyMatcher
{
	public override SpecialCandyMatchInfo OnCandyMatched(ICandy candy, Index2D candyIndex, ICandyField field, ILevelProvider levelProvider)
	{
		// Expects a TwistCandy; any other type leaves this null, and reading the disposition below
		// throws.
		var twistCandy = candy as TwistCandy;

		var indexesForRemove = new List<Index2D>();
		var specialCandies   = new List<Index2D>();
		var cellsToProcess   = new List<Index2D>();

		// A vertical candy at (3,6) gives x from 3 to 3 and y from 0 to F_Height − 1; a horizontal
		// one fixes y instead.
		bool isHorizontal = twistCandy.Disposition == Disposition.Horisontal;
		int minX = isHorizontal ? 0 : candyIndex.x;
		int maxX = isHorizontal ? CandyField.F_Width - 1 : candyIndex.x;
		int minY = isHorizontal ? candyIndex.y : 0;
		int maxY = isHorizontal ? candyIndex.y : CandyField.F_Height - 1;
		
		ProcessInvolvedCandies(field, candyIndex, minX, maxX, minY, maxY, indexesForRemove, specialCandies, cellsToProcess);
		
		var command = new PlayEffectCommand(twistCandy.Disposition == Disposition.Horisontal
			? PlayEffectCommand.Effects.TwistHorisontalBlow
			: PlayEffectCommand.Effects.TwistVerticalBlow, candyIndex);
		
		var addScore = new DestroyItemsCommand(indexesForRemove, new DestroyItemsCommand.RemoveSource(DestroyItemsCommand.RemoveSources.Twist, candyIndex, GameplaySettingsProvider.Instnace.ScoresValues.BaseRemoveRegularCandyScore));

		return new SpecialCandyMatchInfo(command, addScore, specialCandies, cellsToProcess);
	}
}
