/*
 * Finds moves on the candy field. It answers whether a reshuffle could give combinations, whether
 * any playable move exists, and lists every playable move as index pairs. Both move searches walk
 * each available candy and try the same six layouts, in which a same-colored candy must be moved
 * into a gap beside a pair. Match and MatchAll test one layout, and MatchPattern checks the
 * candies that could fill the gap.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public static class CandyFieldCombinations {

	#region public static methods

	/// <summary>
	/// Positions are ignored. The result is true at the first JockerCandy, at the second
	/// ISpecialCandy, or at the third BaseColoredCandy of one color whose cell lacks
	/// CandyIsDisabled. For example, three red candies in enabled cells anywhere on the field give
	/// true.
	/// </summary>
	public static bool CanMixWithCombinations (ICandyField field)
	{
		var candies = field.Candies;
		var candiesCount = new Dictionary<CandyColors, int> ();
		int specialCandiesCount = 0;

		for (int i = 0; i < candies.Width; i ++) {
			for (int j = 0; j < candies.Height; j++) {
				var candy = candies.GetItem (i, j);
				var cell = field.Cells.GetItem (i, j);
				if (candy is JockerCandy) {
					return true;
				}
				if (candy is ISpecialCandy) {
					specialCandiesCount ++;
					if (specialCandiesCount >= 2) {
						return true;
					}
				}
				if (candy is BaseColoredCandy && !cell.CandyIsDisabled) {
					var color = (candy as BaseColoredCandy).Color;
					if (candiesCount.ContainsKey (color)) {
						candiesCount [color] ++;
					}
					else {
						candiesCount.Add (color, 1);
					}
					if (candiesCount [color] >= 3) {
						return true;
					}
				}
			}
		}

		return false;
	}

	public static bool CheckCobinationsExists (ICandyField field)
	{
		Matrix2D<ICandy> candies = field.Candies;
		Matrix2D<ICell> cells = field.Cells;

		for (int x = 0; x < FieldSettings.Width; x++) {
			for (int y = 0; y < FieldSettings.Height; y++) {
				ICandy candy = candies.GetItem (x, y);
				
				if (!CandyFieldHelper.CandyIsAvailable (cells, candies, new Index2D (x, y))) {
					continue;
				}
				
				// A special candy in a cell not locked for actions counts as a move by itself,
				// before any color is considered.
				if (candy is ISpecialCandy) {
					if (!field.Cells.GetItem(x, y).IsLockedForActions) {
						return true;
					}
				}
				
				CandyColors? color = CandyFieldHelper.GetColor (candy);
				
				// In this layout the target is at (x+2,y) and the gap at (x+1,y), fillable from
				// above or below. For x=3, y=4 the target is (5,4), the gap (4,4), and the movers
				// (4,3) and (4,5).
				if (Match (candies, cells, color, new Index2D (x + 2, y), new Index2D (x + 1, y),
				           new Index2D[] {new Index2D (x + 1, y - 1), new Index2D (x + 1, y + 1)})) {
					return true;
				}
				
				// Vertical form of the layout above: target (x,y+2), gap (x,y+1), with movers at
				// x-1 and x+1 beside the gap.
				if (Match (candies, cells, color, new Index2D (x, y + 2), new Index2D (x, y + 1),
				           new Index2D[] {new Index2D (x - 1, y + 1), new Index2D (x + 1, y + 1)})) {
					return true;
				}
				
				// Here the pair is (x,y),(x+1,y) and the gap is (x-1,y), filled from (x-2,y) or
				// from above or below the gap. The next call mirrors this with the gap at (x+2,y).
				if (Match (candies, cells, color, new Index2D (x + 1, y), new Index2D (x - 1, y),
				           new Index2D[] {new Index2D (x - 2, y), new Index2D (x - 1, y - 1), new Index2D (x - 1, y + 1)})) {
					return true;
				}
				
				if (Match (candies, cells, color, new Index2D (x + 1, y), new Index2D (x + 2, y),
				           new Index2D[] {new Index2D (x + 2, y - 1), new Index2D (x + 2, y + 1), new Index2D (x + 3, y)})) {
					return true;
				}
				
				// Vertical forms of the two pair layouts, with the gap at (x,y-1) here or at
				// (x,y+2) in the next call.
				if (Match (candies, cells, color, new Index2D (x, y + 1), new Index2D (x, y - 1),
				           new Index2D[] {new Index2D (x, y - 2), new Index2D (x - 1, y - 1), new Index2D (x + 1, y - 1)})) {
					return true;
				}
				
				if (Match (candies, cells, color, new Index2D (x, y + 1), new Index2D (x, y + 2),
				           new Index2D[] {new Index2D (x - 1, y + 2), new Index2D (x + 1, y + 2), new Index2D (x, y + 3)})) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Each pair is a position and the index to swap with it. A pair with equal halves means
	/// activating a special candy in place. Duplicates are kept, because one swap can come from
	/// several layouts.
	/// </summary>
	public static List<KeyValuePair<Index2D, Index2D>> GetAllAvailableCombinations (ICandyField field)
	{
		List<KeyValuePair<Index2D, Index2D>> matches = new List<KeyValuePair<Index2D, Index2D>> ();
		
		Matrix2D<ICandy> candies = field.Candies;
		Matrix2D<ICell> cells = field.Cells;
		
		for (int x = 0; x < FieldSettings.Width; x++) {
			for (int y = 0; y < FieldSettings.Height; y++) {
				ICandy candy = candies.GetItem (x, y);
				
				if (!CandyFieldHelper.CandyIsAvailable (cells, candies, new Index2D (x, y))) {
					continue;
				}
				
				// A joker pairs with each orthogonal neighbor that PlaceIsAvailableToMoves
				// accepts, whatever candy is there.
				if (candy is JockerCandy) {
					MatchJocker (candies, cells, new Index2D (x, y),
					                          new Index2D[] {new Index2D (x, y - 1), new Index2D (x, y + 1), new Index2D (x - 1, y), new Index2D (x + 1, y)}, matches);
				}

				// Cross, twist and bee candies pair only with neighbors of those three types. Both
				// ends get scanned, so each such pair appears in both orders.
				if (candy is CrossCandy || candy is TwistCandy || candy is BeeCandy) {
					MatchSuperAll (candies, cells, new Index2D (x, y),
					                          new Index2D[] {new Index2D (x, y - 1), new Index2D (x, y + 1), new Index2D (x - 1, y), new Index2D (x + 1, y)}, matches);
				}
				
				
				if (candy is ISpecialCandy) {
					if (!field.Cells.GetItem(x, y).IsLockedForActions) {
						matches.Add (new KeyValuePair<Index2D, Index2D> (new Index2D (x, y), new Index2D (x, y)));
					}
				}
				
				// The joker and special branches above do not skip the color layouts below.
				CandyColors? color = CandyFieldHelper.GetColor (candy);
				
				MatchAll (candies, cells, color, new Index2D (x + 2, y), new Index2D (x + 1, y),
					new Index2D[] {new Index2D (x + 1, y - 1), new Index2D (x + 1, y + 1)}, matches);
				
				MatchAll (candies, cells,  color, new Index2D (x, y + 2), new Index2D (x, y + 1), 
					new Index2D[] {new Index2D (x - 1, y + 1), new Index2D (x + 1, y + 1)}, matches);

				
				MatchAll (candies, cells, color, new Index2D (x + 1, y), new Index2D (x - 1, y),
					new Index2D[] {new Index2D (x - 2, y), new Index2D (x - 1, y - 1), new Index2D (x - 1, y + 1)}, matches);

				
				MatchAll (candies, cells, color, new Index2D (x + 1, y), new Index2D (x + 2, y),
					new Index2D[] {new Index2D (x + 2, y - 1), new Index2D (x + 2, y + 1), new Index2D (x + 3, y)}, matches);

				
				MatchAll (candies, cells, color, new Index2D (x, y + 1), new Index2D (x, y - 1),
					new Index2D[] {new Index2D (x, y - 2), new Index2D (x - 1, y - 1), new Index2D (x + 1, y - 1)}, matches);

				
				MatchAll (candies, cells, color, new Index2D (x, y + 1), new Index2D (x, y + 2),
					new Index2D[] {new Index2D (x - 1, y + 2), new Index2D (x + 1, y + 2), new Index2D (x, y + 3)}, matches);

			}
		}
		
		return matches;
	}

	#endregion

	#region private static methods

	/// <summary>
	/// True only when the target holds an available candy, the gap accepts moves, and MatchPattern
	/// finds a mover. justFirst stops that search at the first hit.
	/// </summary>
	public static bool Match (Matrix2D<ICandy> candies, Matrix2D<ICell> cells, CandyColors? color, Index2D targetIndex, Index2D cellIndex,
	                          IEnumerable<Index2D> possibleIndexes)
	{
		return CandyFieldHelper.CandyIsAvailable (cells, candies, targetIndex)
		&& CandyFieldHelper.PlaceIsAvailableToMoves (cells, candies, cellIndex)
		&& MatchPattern (candies, cells, CandyFieldHelper.GetColorIf2InRow (color, CandyFieldHelper.GetColor (candies.GetItem (targetIndex))),
					possibleIndexes, true) != null;
	}
	
	/// <summary>
	/// True at the first listed index that accepts moves and holds an ISpecialCandy.
	/// </summary>
	private static bool CanMatchCrossOrTwistOrBee (Matrix2D<ICandy> candies, Matrix2D<ICell> cells, IEnumerable<Index2D> possibleIndexes)
	{
		foreach (Index2D index in possibleIndexes) {
			if (CandyFieldHelper.PlaceIsAvailableToMoves (cells, candies, index) && candies.GetItem (index) is ISpecialCandy) {
				return true;
			}
		}
		return false;
	}
	
	private static bool CanMatchJocker (Matrix2D<ICandy> candies, Matrix2D<ICell> cells, IEnumerable<Index2D> possibleIndexes)
	{
		foreach (Index2D index in possibleIndexes) {
			if (CandyFieldHelper.PlaceIsAvailableToMoves (cells, candies, index) && candies.GetItem (index).IsMatchable) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Runs the same checks as Match, but adds one (gap, mover) pair for every qualifying mover. It
	/// adds nothing when any check fails.
	/// </summary>
	private static void MatchAll (Matrix2D<ICandy> candies, Matrix2D<ICell> cells, CandyColors? color, Index2D targetIndex, Index2D cellIndex,
	                                  IEnumerable<Index2D> possibleIndexes, List<KeyValuePair<Index2D, Index2D>> matches)
	{
		if (!CandyFieldHelper.CandyIsAvailable (cells, candies, targetIndex)
			|| !CandyFieldHelper.PlaceIsAvailableToMoves (cells, candies, cellIndex)) {
			return;
		}
		var patternMaches = MatchPattern (candies, cells, CandyFieldHelper.GetColorIf2InRow (color, CandyFieldHelper.GetColor (candies.GetItem (targetIndex))),
			possibleIndexes, false);
		if (patternMaches == null) {
			return;
		}
		foreach (Index2D index in patternMaches) {
			matches.Add (new KeyValuePair<Index2D, Index2D> (cellIndex, index));
		}
	}
	
	private static void MatchJocker (Matrix2D<ICandy> candies, Matrix2D<ICell> cells, Index2D cellIndex,
	                                IEnumerable<Index2D> possibleIndexes, List<KeyValuePair<Index2D, Index2D>> matches)
	{
		foreach (Index2D index in possibleIndexes) {
			if (CandyFieldHelper.PlaceIsAvailableToMoves (cells, candies, index)) {
				matches.Add (new KeyValuePair<Index2D, Index2D> (cellIndex, index));
			}
		}
	}
	
	private static void MatchSuperAll (Matrix2D<ICandy> candies, Matrix2D<ICell> cells, Index2D cellIndex,
	                                IEnumerable<Index2D> possibleIndexes, List<KeyValuePair<Index2D, Index2D>> matches)
	{
		foreach (Index2D index in possibleIndexes) {
			if (CandyFieldHelper.PlaceIsAvailableToMoves (cells, candies, index)) {
				ICandy candy = candies.GetItem (index);
				if (candy is CrossCandy || candy is TwistCandy || candy is BeeCandy) {
					matches.Add (new KeyValuePair<Index2D, Index2D> (cellIndex, index));
				}
			}
		}
	}
	
	/// <summary>
	/// Returns null, never an empty list, when color has no value or no listed index qualifies. An
	/// index qualifies when it accepts moves and GetColorIf2InRow gives a value for its candy's
	/// color. With justFirst the list holds only the first hit; otherwise hits keep the input
	/// order.
	/// </summary>
	public static List<Index2D> MatchPattern (Matrix2D<ICandy> candies, Matrix2D<ICell> cells, CandyColors? color, IEnumerable<Index2D> candyIndexesToMove, bool justFirst)
	{
		if (!color.HasValue) {
			return null;
		}
		List<Index2D> result = new List<Index2D> ();

		foreach (var candyIndex in candyIndexesToMove) {
			if (CandyFieldHelper.PlaceIsAvailableToMoves (cells, candies, candyIndex)) {
				var value = CandyFieldHelper.GetColorIf2InRow (color, CandyFieldHelper.GetColor (candies.GetItem (candyIndex)));
				if (value.HasValue) {
					result.Add (candyIndex);
					if (justFirst) {
						return result;
					}
				}
			}
		}
		if (result.Count <= 0) {
			return null;
		}
		return result;
	}

	#endregion
}
