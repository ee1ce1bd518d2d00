/*
 * Activates a joker candy in one of three modes chosen by its CandyType. Null removes every candy
 * of one colour, JockerCandy removes candies across the whole field, and any other type turns
 * ordinary candies of that colour into specials of that type. The colour is the joker's
 * MatchColor, or else the field's most common colour. Each mode fills the shared remove, special
 * and process lists, and the joker's own index is always processed and removed. The undo record
 * carries the changed candies in change mode and the special candy list otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JockerCandyMatcher : BaseCandyMatcher
{
	public override SpecialCandyMatchInfo OnCandyMatched(ICandy candy, Index2D candyIndex, ICandyField field, ILevelProvider levelProvider)
	{
		var indexesForRemove = new List<Index2D>();
		var specialCandies   = new List<Index2D>();
		var cellsToProcess   = new List<Index2D>();
		
		List<KeyValuePair<Index2D, ICandy>> changedCandies = null;
		
		// Expects a JockerCandy; any other candy leaves this null and the next line throws.
		var jockerCandy = candy as JockerCandy;
		// The colour is resolved in every mode, though the whole-field mode ignores it.
		var color       = jockerCandy.MatchColor ?? GetMaxColorFromField(field);
		
		DestroyItemsCommand.RemoveSources removeSource;

		cellsToProcess.Add(candyIndex);
		
		if (jockerCandy.CandyType == null)
		{
			RemoveAllCandies(field, candyIndex, indexesForRemove, specialCandies, cellsToProcess, color);
			// Whether the user triggered it picks how the removal plays: one candy at a time, or
			// all at once when another special set it off.
			removeSource = jockerCandy.ActivaedByUser ? DestroyItemsCommand.RemoveSources.JockerSerias : DestroyItemsCommand.RemoveSources.JockerAll;
		}
		else if (jockerCandy.CandyType == typeof(JockerCandy))
		{
			// No colour filter is passed, so every index in the grid is processed.
			RemoveAllCandies(field, candyIndex, indexesForRemove, specialCandies, cellsToProcess);
			removeSource = DestroyItemsCommand.RemoveSources.JockerSerias;
		}
		else
		{
			changedCandies = ChangeOrdynaryCandiesToType(field, candyIndex, indexesForRemove, specialCandies, color, jockerCandy.CandyType, cellsToProcess);
			removeSource = DestroyItemsCommand.RemoveSources.JockerChange;
		}

		// значит джокер не удаляет(возможно самого себя)
		if (!indexesForRemove.Contains(candyIndex))
			indexesForRemove.Add(candyIndex);
		
		var undoItem  = new DestroyItemsCommand.RemoveSource(removeSource, candyIndex, (object)changedCandies ?? specialCandies, jockerCandy.CandyType);
		var addScore = new DestroyItemsCommand(indexesForRemove, undoItem);

		return new SpecialCandyMatchInfo(null, addScore, specialCandies, cellsToProcess);
	}

	/// <summary>
	/// Counts each coloured candy by colour and returns the colour with the highest count. With 5
	/// red and 7 blue, the ascending sort gives [red, blue] and blue wins. Ties come out in no
	/// fixed order, and a field with no coloured candy yields a random colour.
	/// </summary>
	private CandyColors GetMaxColorFromField(ICandyField field)
	{
		var fieldColors = new Dictionary<CandyColors, int>();
		
		field.Candies.ForEach((int x, int y, ICandy candy) =>
		{
			var coloredCandy = candy as BaseColoredCandy;
			if (coloredCandy == null)
				return;

			if (fieldColors.ContainsKey(coloredCandy.Color))
				fieldColors[coloredCandy.Color]++;
			else
				fieldColors.Add(coloredCandy.Color, 1);
		});

		var keys = fieldColors.Keys.ToList();
		keys.Sort((color1, color2) => fieldColors[color1].CompareTo(fieldColors[color2]));
		
		return (keys.Count > 0) ? keys[keys.Count - 1] : CandyColorHelper.GetRandomColor();
	}

	/// <summary>
	/// Scans the grid for candies of the colour. Disabled cells are skipped and locked cells are
	/// only queued for processing. Ordinary candies are swapped for a new special and recorded, and
	/// other non-special coloured candies are removed, while specials of that colour stay as they
	/// are.
	/// </summary>
	private static List<KeyValuePair<Index2D, ICandy>> ChangeOrdynaryCandiesToType(ICandyField field, Index2D activatorIndex, List<Index2D> indexesForRemove, 
		List<Index2D> specialCandies, CandyColors color, Type candyType, List<Index2D> cellsToProcess)
	{
		var changedCandies = new List<KeyValuePair<Index2D, ICandy>>();
		
		for (int i = 0; i < CandyField.F_Width; i++)
		{
			for (int j = 0; j < CandyField.F_Height; j++)
			{
				var candy   = field.Candies.GetItem(i, j) as BaseColoredCandy;
				var isMatch = candy != null && candy.Color == color;

				if (!isMatch) continue;

				var cell = field.Cells.GetItem(i, j);

				if (cell.CandyIsDisabled) continue;

				if (cell.IsLockedForActions)
				{
					cellsToProcess.Add(new Index2D(i, j));
					continue;
				}
				
				if (candy is OrdynaryCandy)
				{
					var newCandy = CreateSpecialCandyByType(candyType, color);

					field.Candies.SetItem(i, j, newCandy);
					field.Cells.GetItem(i, j).ChangeStateIndex = field.CurrentProcessingStateIndex;
					specialCandies.Add(new Index2D(i, j));
					
					changedCandies.Add(new KeyValuePair<Index2D, ICandy>(new Index2D(i, j), newCandy));
					
				} else if (!(candy is ISpecialCandy))
				{
					ProcessInvolvedCandy(new Index2D(i, j), activatorIndex, field, indexesForRemove, specialCandies);
				}
			}
		}

		return changedCandies;
	}

	private static ICandy CreateSpecialCandyByType(Type candyType, CandyColors color)
	{
		// Builds only a TwistCandy, with an even chance of either disposition, or a CrossCandy;
		// any other type gives null.
		if (candyType == typeof(TwistCandy))
		{
			var disposition = UnityEngine.Random.value <= 0.5f ? Disposition.Vertical : Disposition.Horisontal;
			return  new TwistCandy(color, disposition);
		}
		
		if (candyType == typeof(CrossCandy))
			return new CrossCandy(color);
		
		return null;
	}

	private static void RemoveAllCandies(ICandyField field, Index2D activatorIndex, List<Index2D> indexesForRemove,
		List<Index2D> specialCandies, List<Index2D> cellsToProcess, CandyColors? color = null)
	{
		for (int i = 0; i < CandyField.F_Width; i++)
		{
			for (int j = 0; j < CandyField.F_Height; j++)
			{
				var candy = field.Candies.GetItem(i, j);
				// When a colour is given, skips any cell whose candy is not a coloured candy of
				// that colour or whose cell disables candies; unlike change mode, locked cells are
				// not excluded.
				if (color != null && !(candy is BaseColoredCandy && (candy as BaseColoredCandy).Color == color
										&& !field.Cells.GetItem(i, j).CandyIsDisabled))
				{
					continue;
				}
				var index = new Index2D(i, j);
				cellsToProcess.Add(index);
				ProcessInvolvedCandy(index, activatorIndex, field, indexesForRemove, specialCandies);
			}
		}
	}
}
