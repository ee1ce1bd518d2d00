/*
 * Chooses where bee candies fly and builds the destroy command for them, both when a matched bee
 * goes off and when the hive booster is used. For each bee, GetTarget sorts the level's unfinished
 * goals by priority, tries the finder for each goal type in turn and falls back to a random cell.
 * The cells already claimed are passed into each later search, so later bees in one activation
 * steer away from earlier picks. Recheck, involved-candy, involved-cell and filler-spawn lists
 * collect the results, which are wrapped in a DestroyItemsCommand inside a SpecialCandyMatchInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BeeCandyMatcher : BaseCandyMatcher
{
	/// <summary>
	/// Result of one target search: the chosen cell, the goal it serves, and whether filler should
	/// be spawned there.
	/// </summary>
	private class BeeTargetInfo
	{
		public Index2D TargetIndex;

		public TargetType TargetType;

		public bool SpawnFillers;

		/// <summary>
		/// Filler type to spawn, computed as 1 plus the target type's distance from the first
		/// filler type; stays -1 when SpawnFillers is false.
		/// </summary>
		public int SpawnFillerTypeIndex;

		public BeeTargetInfo(Index2D targetIndex, TargetType targetType, bool spawnFillers = false, int spawnFillerTypeIndex = -1)
		{
			TargetIndex = targetIndex;
			TargetType = targetType;
			SpawnFillers = spawnFillers;
			SpawnFillerTypeIndex = spawnFillerTypeIndex;
		}
	}

	/// <summary>
	/// Per-activation settings that decide how many bees fly and what payload the destroy command
	/// carries.
	/// </summary>
	private class BeeWorkMode
	{
		public DestroyItemsCommand.RemoveSources RemoveSources;

		/// <summary>
		/// Number of bees, meaning the number of GetTarget calls made.
		/// </summary>
		public int ItemsCount;

		/// <summary>
		/// Lazily created List&lt;Index2D&gt; filled only through AppendAdditionalData; it stays
		/// null if nothing is appended.
		/// </summary>
		public object AdditionalData1;

		/// <summary>
		/// Mode-specific payload: a bool for the line combo, the int 1 for the area combo, and a
		/// TargetType for the bee-bee and bee-joker combos.
		/// </summary>
		public object AdditionalData2;
	}

	public const int BeeCrossRemoveRadius = 1;

	public const int BaseCellsWeight = 100;

	public const float DiagonalCellWeightFactor = 0.5f;

	public const float FillerCellWeightFactor = 0.5f;

	public SpecialCandyMatchInfo ApplyHiveBooster(ICandyField field, ILevelProvider levelProvider)
	{
		// (-1,-1) lies outside the board, so no real cell is treated as the bee's own position
		// when targets are picked.
		Index2D beeIndex = new Index2D(-1, -1);
		List<Index2D> recheckIndexes = new List<Index2D>();
		List<Index2D> involvedCandies = new List<Index2D>();
		List<Index2D> bonusInvolvedCells = new List<Index2D>();
		List<KeyValuePair<Index2D, int>> cellsToSpawnFillers = new List<KeyValuePair<Index2D, int>>();
		BeeWorkMode beeWorkMode = new BeeWorkMode
		{
			RemoveSources = DestroyItemsCommand.RemoveSources.HiveBooster,
			ItemsCount = GameplaySettingsProvider.Instnace.BeeValues.HiveBoosterBeesCount
		};
		// Each booster bee searches with bonusInvolvedCells, which already holds every earlier
		// pick, so later bees avoid those cells.
		for (int i = 0; i < beeWorkMode.ItemsCount; i++)
		{
			BeeTargetInfo target = GetTarget(field, levelProvider, beeIndex, bonusInvolvedCells);
			Index2D targetIndex = target.TargetIndex;
			ProcessInvolvedCandy(targetIndex, beeIndex, field, recheckIndexes, involvedCandies);
			bonusInvolvedCells.Add(targetIndex);
			if (target.SpawnFillers)
			{
				cellsToSpawnFillers.Add(new KeyValuePair<Index2D, int>(targetIndex, target.SpawnFillerTypeIndex));
			}
		}
		// All affected candies are recorded in the payload after the loop, with duplicates dropped
		// by AppendAdditionalData.
		foreach (Index2D involvedCandyIndex in involvedCandies)
		{
			AppendAdditionalData(beeWorkMode, involvedCandyIndex);
		}
		// The remove source is anchored at (-1,-1) because the booster has no origin cell on the
		// board.
		DestroyItemsCommand destroyItemsCommand = new DestroyItemsCommand(recheckIndexes, new DestroyItemsCommand.RemoveSource(beeWorkMode.RemoveSources, new Index2D(-1, -1), beeWorkMode.AdditionalData1, beeWorkMode.AdditionalData2));
		return new SpecialCandyMatchInfo(null, destroyItemsCommand, involvedCandies, bonusInvolvedCells, null, cellsToSpawnFillers);
	}

	/// <summary>
	/// Matches a bee: picks targets for each bee in its work mode, then destroys a single cell, a
	/// full line or a 3x3 block per target, depending on which candy the bee was combined with.
	/// </summary>
	public override SpecialCandyMatchInfo OnCandyMatched(ICandy candy, Index2D candyIndex, ICandyField field, ILevelProvider levelProvider)
	{
		BeeCandy beeCandy = candy as BeeCandy;
		List<Index2D> recheckIndexes = new List<Index2D>();
		List<Index2D> involvedCandies = new List<Index2D>();
		List<Index2D> involvedCells = new List<Index2D>();
		List<KeyValuePair<Index2D, int>> cellsToSpawnFillers = new List<KeyValuePair<Index2D, int>>();
		// The bee's own cell is always rechecked, even if no target turns out to be destroyable.
		recheckIndexes.Add(candyIndex);
		if (beeCandy.CandyType != null)
		{
			// The partner candy's cell in a combination counts as involved, so no bee can target
			// it.
			involvedCells.Add(beeCandy.CombinedCandyIndex);
		}
		BeeWorkMode beeWorkMode = GetBeeWorkMode(beeCandy);
		for (int i = 0; i < beeWorkMode.ItemsCount; i++)
		{
			// Passing candyIndex as the bee position keeps the bee's own cell out of most
			// searches; passing involvedCells keeps each later bee away from cells claimed by
			// earlier bees.
			BeeTargetInfo targetInfo = GetTarget(field, levelProvider, candyIndex, involvedCells);
			Index2D targetIndex = targetInfo.TargetIndex;
			switch (beeWorkMode.RemoveSources)
			{
			case DestroyItemsCommand.RemoveSources.BeeSingle:
				ProcessInvolvedCandy(targetIndex, candyIndex, field, recheckIndexes, involvedCandies);
				involvedCells.Add(targetIndex);
				if (targetInfo.SpawnFillers)
				{
					cellsToSpawnFillers.Add(new KeyValuePair<Index2D, int>(targetIndex, targetInfo.SpawnFillerTypeIndex));
				}
				break;
			// Line combo: a horizontal match clears target row y across columns 0..8; otherwise it
			// clears column x across rows 0..8. For example, a vertical match with target (3,5)
			// covers (3,0) through (3,8).
			case DestroyItemsCommand.RemoveSources.BeeLine:
			{
				bool isHorisontal = beeCandy.MatchedCandyDisposition == Disposition.Horisontal;
				int startMatrixCol = ((!isHorisontal) ? targetIndex.x : 0);
				int endMatrixCol = ((!isHorisontal) ? targetIndex.x : 8);
				int startMatrixRow = ((!isHorisontal) ? 0 : targetIndex.y);
				int endMatrixRow = ((!isHorisontal) ? 8 : targetIndex.y);
				List<Index2D> lineInvolvedCells = new List<Index2D>();
				ProcessInvolvedCandies(field, candyIndex, startMatrixCol, endMatrixCol, startMatrixRow, endMatrixRow, recheckIndexes, involvedCandies, lineInvolvedCells);
				involvedCells.AddRange(lineInvolvedCells);
				if (targetInfo.SpawnFillers)
				{
					// Filler spawns on every cell of the line, using the type chosen for this
					// bee's target.
					lineInvolvedCells.ForEach(delegate(Index2D index)
					{
						cellsToSpawnFillers.Add(new KeyValuePair<Index2D, int>(index, targetInfo.SpawnFillerTypeIndex));
					});
				}
				// The command payload stores the line's orientation, and AdditionalData1 stores
				// the target that the line runs through.
				beeWorkMode.AdditionalData2 = isHorisontal;
				AppendAdditionalData(beeWorkMode, targetIndex);
				break;
			}
			// Area combo: a 3x3 block around the target, clamped to 0..8. For example, target
			// (0,4) covers columns 0..1 and rows 3..5.
			case DestroyItemsCommand.RemoveSources.BeeBoom:
			{
				List<Index2D> bonusIncolvedCells = new List<Index2D>();
				ProcessInvolvedCandies(field, candyIndex, Mathf.Max(0, targetIndex.x - 1), Mathf.Min(8, targetIndex.x + 1), Mathf.Max(0, targetIndex.y - 1), Mathf.Min(8, targetIndex.y + 1), recheckIndexes, involvedCandies, bonusIncolvedCells);
				involvedCells.AddRange(bonusIncolvedCells);
				if (targetInfo.SpawnFillers)
				{
					bonusIncolvedCells.ForEach(delegate(Index2D index)
					{
						cellsToSpawnFillers.Add(new KeyValuePair<Index2D, int>(index, targetInfo.SpawnFillerTypeIndex));
					});
				}
				beeWorkMode.AdditionalData2 = 1;
				AppendAdditionalData(beeWorkMode, targetIndex);
				break;
			}
			}
		}
		// Only single-cell modes, including bee-bee and bee-joker, list each hit candy and filler
		// cell in the payload; line and area modes have already stored their target cells inside
		// the loop.
		if (beeWorkMode.RemoveSources == DestroyItemsCommand.RemoveSources.BeeSingle)
		{
			foreach (Index2D involvedCandyIndex in involvedCandies)
			{
				AppendAdditionalData(beeWorkMode, involvedCandyIndex);
			}
			foreach (KeyValuePair<Index2D, int> fillerCell in cellsToSpawnFillers)
			{
				AppendAdditionalData(beeWorkMode, fillerCell.Key);
			}
		}
		// The bee's cell is added after all searches so that it never blocks a target search, yet
		// it still counts as involved in the result.
		involvedCells.Add(candyIndex);
		DestroyItemsCommand destroyItemsCommand = new DestroyItemsCommand(recheckIndexes, new DestroyItemsCommand.RemoveSource(beeWorkMode.RemoveSources, candyIndex, beeWorkMode.AdditionalData1, beeWorkMode.AdditionalData2));
		return new SpecialCandyMatchInfo(null, destroyItemsCommand, involvedCandies, involvedCells, null, cellsToSpawnFillers);
	}

	/// <summary>
	/// Adds an index to the AdditionalData1 list, creating the list on first use and ignoring
	/// duplicates; it expects AdditionalData1 to be either null or a List&lt;Index2D&gt;.
	/// </summary>
	private void AppendAdditionalData(BeeWorkMode beeWorkMode, Index2D targetIndex)
	{
		if (beeWorkMode.AdditionalData1 == null)
		{
			beeWorkMode.AdditionalData1 = new List<Index2D> { targetIndex };
			return;
		}
		List<Index2D> additionalIndexes = beeWorkMode.AdditionalData1 as List<Index2D>;
		if (!additionalIndexes.Contains(targetIndex))
		{
			additionalIndexes.Add(targetIndex);
		}
	}

	/// <summary>
	/// By default one bee hits one cell. Twist and Cross partners change only the hit shape; Bee
	/// and Jocker partners keep single hits but raise the bee count from gameplay settings.
	/// </summary>
	private BeeWorkMode GetBeeWorkMode(BeeCandy bee)
	{
		BeeWorkMode beeWorkMode = new BeeWorkMode
		{
			RemoveSources = DestroyItemsCommand.RemoveSources.BeeSingle,
			ItemsCount = 1
		};
		if (bee.CandyType != null)
		{
			if (bee.CandyType == typeof(TwistCandy))
			{
				beeWorkMode.RemoveSources = DestroyItemsCommand.RemoveSources.BeeLine;
			}
			else if (bee.CandyType == typeof(CrossCandy))
			{
				beeWorkMode.RemoveSources = DestroyItemsCommand.RemoveSources.BeeBoom;
			}
			else if (bee.CandyType == typeof(BeeCandy))
			{
				beeWorkMode.ItemsCount = GameplaySettingsProvider.Instnace.BeeValues.BeeBeeCombinationBeesCount;
				beeWorkMode.AdditionalData2 = TargetType.BeeBee;
			}
			else if (bee.CandyType == typeof(JockerCandy))
			{
				beeWorkMode.ItemsCount = GameplaySettingsProvider.Instnace.BeeValues.BeeJockerCombinationBeesCount;
				beeWorkMode.AdditionalData2 = TargetType.BeeJocker;
			}
		}
		return beeWorkMode;
	}

	/// <summary>
	/// Returns the unfinished level targets, ordered so that GetTarget tries the more urgent goals
	/// first.
	/// </summary>
	private List<Target> GetActiveLevelTargetsWithPriority(ILevelProvider levelProvider)
	{
		List<Target> activeTargets = levelProvider.GameStateController.LevelTargets.FindAll((Target target) => !levelProvider.GameStateController.IsTargetDone(target.Type));
		// The comparer orders targets within two numeric type ranges by progress; every other pair
		// is ordered by ascending numeric type.
		activeTargets.Sort(delegate(Target target1, Target target2)
		{
			int type1 = (int)target1.Type;
			int type2 = (int)target2.Type;
			// In the 17..22 range, a target whose number minus 17 is missing from the level's
			// colour list sorts first, then the lower done percentage, then the smaller Value.
			if (type1 >= 17 && type1 <= 22 && type2 >= 17 && type2 <= 22)
			{
				if (!levelProvider.GameStateController.IsTargetDone(target1.Type) && !AppModel.LevelModel.Metadata.Colours.Contains((int)target1.Type - 17))
				{
					return -1;
				}
				if (!levelProvider.GameStateController.IsTargetDone(target2.Type) && !AppModel.LevelModel.Metadata.Colours.Contains((int)target2.Type - 17))
				{
					return 1;
				}
				float donePercent1 = levelProvider.GameStateController.TargetDonePercent(target1.Type);
				float donePercent2 = levelProvider.GameStateController.TargetDonePercent(target2.Type);
				// Done percentages that differ by no more than 1e-5 count as equal, so float noise
				// cannot reorder targets with the same progress.
				if (Mathf.Abs(donePercent1 - donePercent2) > 1E-05f)
				{
					return donePercent1.CompareTo(donePercent2);
				}
				return target1.Value.CompareTo(target2.Value);
			}
			// Within the 12..14 range, the target with less progress comes first, with Value
			// breaking ties.
			if (type1 >= 12 && type1 <= 14 && type2 >= 12 && type2 <= 14)
			{
				float fillerPercent1 = levelProvider.GameStateController.TargetDonePercent(target1.Type);
				float fillerPercent2 = levelProvider.GameStateController.TargetDonePercent(target2.Type);
				if (Mathf.Abs(fillerPercent1 - fillerPercent2) > 1E-05f)
				{
					return fillerPercent1.CompareTo(fillerPercent2);
				}
				return target1.Value.CompareTo(target2.Value);
			}
			return type1.CompareTo(type2);
		});
		return activeTargets;
	}

	/// <summary>
	/// Walks the prioritized targets and returns the first cell that any finder yields; if none
	/// yields a cell, a random cell tagged as a Score target is returned.
	/// </summary>
	private BeeTargetInfo GetTarget(ICandyField field, ILevelProvider levelProvider, Index2D beeIndex, List<Index2D> previosBeesTargets)
	{
		List<Target> activeLevelTargetsWithPriority = GetActiveLevelTargetsWithPriority(levelProvider);
		// If any filler target is active, hits for every goal kind also spawn filler, using the
		// type of the highest-priority filler target. For example, a filler target of type 13
		// gives type index 1 + (13 - 12) = 2.
		int fillerTargetIndex = activeLevelTargetsWithPriority.FindIndex((Target target) => target.Type >= TargetType.Filler && target.Type <= TargetType.Filler3);
		bool spawnFillers = fillerTargetIndex >= 0;
		int spawnFillerTypeIndex = (spawnFillers ? (1 + (int)(activeLevelTargetsWithPriority[fillerTargetIndex].Type - 12)) : (-1));
		foreach (Target levelTarget in activeLevelTargetsWithPriority)
		{
			// The list was already filtered by IsTargetDone; this check skips any target that
			// counts as done at this point.
			if (levelProvider.GameStateController.IsTargetDone(levelTarget.Type))
			{
				continue;
			}
			switch (levelTarget.Type)
			{
			case TargetType.Clamber:
			{
				Index2D? index = FindClamberTarget(field, levelProvider, previosBeesTargets);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.Blackberry:
			case TargetType.Watermelon:
			{
				Index2D? index = FindTargetUnderDropItem(field, levelProvider, beeIndex, previosBeesTargets);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.Popcorn:
			{
				Index2D? index = FindCellWithLowestNeighbors<PopcornCell>(field, beeIndex, previosBeesTargets);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.Ice:
			{
				Index2D? index = FindCellWithLowestNeighbors<IceCell>(field, beeIndex, previosBeesTargets);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.Gum:
			{
				Index2D? index = FindCellWithLowestNeighbors<GumCell>(field, beeIndex, previosBeesTargets);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.Locks:
			{
				Index2D? index = FindCellWithLowestNeighbors<LockedCell>(field, beeIndex, previosBeesTargets);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.Uncolored:
			{
				Index2D? index = FindUncoloredCandyTarget(field, levelProvider, previosBeesTargets);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.Jelly:
			{
				Index2D? index = FindCellWithLowestNeighbors<JellyCell>(field, beeIndex, previosBeesTargets);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.JellyStars:
			{
				Index2D? index = FindCellWithLowestNeighbors<StarJellyCell>(field, beeIndex, previosBeesTargets);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.Filler:
			case TargetType.Filler2:
			case TargetType.Filler3:
			{
				// A filler well is preferred. Hitting a well returns a result with no filler
				// spawn; otherwise a plain cell is chosen and filler of this target's own type
				// spawns there.
				Index2D? index = FindFillerWellTarget(field, levelProvider, previosBeesTargets);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type);
				}
				int fillerTypeIndex = 1 + (int)(levelTarget.Type - 12);
				index = FindFillerCellTarget(field, levelProvider, beeIndex, previosBeesTargets);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers: true, fillerTypeIndex);
				}
				break;
			}
			case TargetType.Bow:
			{
				Index2D? index = FindBowTarget(field, levelProvider, previosBeesTargets);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.Bomb:
			{
				Index2D? index = FindBombTarget(field, levelProvider, previosBeesTargets);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.RedCandy:
			{
				Index2D? index = FindCandyTargetWithColor(field, levelProvider, previosBeesTargets, CandyColors.Red);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.BlueCandy:
			{
				Index2D? index = FindCandyTargetWithColor(field, levelProvider, previosBeesTargets, CandyColors.Blue);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.GreenCandy:
			{
				Index2D? index = FindCandyTargetWithColor(field, levelProvider, previosBeesTargets, CandyColors.Green);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.YellowCandy:
			{
				Index2D? index = FindCandyTargetWithColor(field, levelProvider, previosBeesTargets, CandyColors.Yellow);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.OrangeCandy:
			{
				Index2D? index = FindCandyTargetWithColor(field, levelProvider, previosBeesTargets, CandyColors.Orange);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			case TargetType.PurpleCandy:
			{
				Index2D? index = FindCandyTargetWithColor(field, levelProvider, previosBeesTargets, CandyColors.Violet);
				if (index.HasValue)
				{
					return new BeeTargetInfo(index.Value, levelTarget.Type, spawnFillers, spawnFillerTypeIndex);
				}
				break;
			}
			}
		}
		// Reached only when no goal yields a cell, including when the level has no unfinished
		// targets.
		return new BeeTargetInfo(GetRandomCellTarget(field, beeIndex, previosBeesTargets), TargetType.Score);
	}

	/// <summary>
	/// Returns the first unlocked clamber in row-major order that no earlier bee has taken, or null
	/// when the stats report none on the scene.
	/// </summary>
	private Index2D? FindClamberTarget(ICandyField field, ILevelProvider levelProvider, List<Index2D> previosBeesTargets)
	{
		if (levelProvider.LevelStats.ClambersCountAtScene <= 0)
		{
			return null;
		}
		for (int i = 0; i < field.Candies.Height; i++)
		{
			for (int j = 0; j < field.Candies.Width; j++)
			{
				ICandy candy = field.Candies.GetItem(j, i);
				ICell cell = field.Cells.GetItem(j, i);
				Index2D index = new Index2D(j, i);
				if (candy is ClamberCandy && !cell.IsLockedForActions && !previosBeesTargets.Contains(index))
				{
					return index;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Scans rows from the highest index down to 0, and within each row left to right. For each
	/// fruit it searches that column for a cell to clear and returns the first one found.
	/// </summary>
	private Index2D? FindTargetUnderDropItem(ICandyField field, ILevelProvider levelProvider, Index2D beeIndex, List<Index2D> previosBeesTargets)
	{
		if (levelProvider.LevelStats.FruitsOnScene <= 0)
		{
			return null;
		}
		for (int row = field.Candies.Height - 1; row >= 0; row--)
		{
			for (int i = 0; i < field.Candies.Width; i++)
			{
				if (field.Candies.GetItem(i, row) is IFruit)
				{
					Index2D? index = FindTargetIndexUnderDropItem(new Index2D(i, row), new Index2D(i, row), field, levelProvider, beeIndex, previosBeesTargets);
					if (index.HasValue)
					{
						return index;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Walks the column from startSeachIndex toward larger y and returns the first cell that holds
	/// a candy, cannot hold one, or has its candy disabled. The drop item's own cell, the bee's
	/// cell and earlier targets are skipped.
	/// </summary>
	private Index2D? FindTargetIndexUnderDropItem(Index2D dropItemIndex, Index2D startSeachIndex, ICandyField field, ILevelProvider levelProvider, Index2D beeIndex, List<Index2D> previosBeesTargets)
	{
		for (int i = startSeachIndex.y; i < field.Candies.Height; i++)
		{
			// Board positions with no cell are gaps, and the walk steps over them.
			if (!field.Cells.Contains(startSeachIndex.x, i))
			{
				continue;
			}
			Index2D cellIndex = new Index2D(startSeachIndex.x, i);
			ICell cell = field.Cells.GetItem(cellIndex);
			// A blocked cell ends this column's search with no result.
			if (cell is BaseBlockedCell)
			{
				return null;
			}
			if (cellIndex != dropItemIndex && cellIndex != beeIndex && !previosBeesTargets.Contains(cellIndex) && (field.Candies.GetItem(cellIndex) != null || !cell.IsAvailableForCandy || cell.CandyIsDisabled))
			{
				return cellIndex;
			}
			if (!(cell is FreeCell) || !(cell as FreeCell).IsPortalIn)
			{
				continue;
			}
			// At a portal entrance the search continues from the exit cell, and that exit cell is
			// checked as well. The portal cell itself can still be returned by the check above.
			return FindTargetIndexUnderDropItem(dropItemIndex, (cell as FreeCell).PortalOutIndex, field, levelProvider, beeIndex, previosBeesTargets);
		}
		return null;
	}

	/// <summary>
	/// A plain uncolored candy is returned as soon as it is found in row-major order. Upgraded ones
	/// are used only when no plain one qualifies, and one of them is then picked at random.
	/// </summary>
	private Index2D? FindUncoloredCandyTarget(ICandyField field, ILevelProvider levelProvider, List<Index2D> previosBeesTargets)
	{
		if (levelProvider.LevelStats.UncoloredCandiesCountAtScene <= 0)
		{
			return null;
		}
		List<Index2D> upgradedCandyIndexes = new List<Index2D>();
		for (int i = 0; i < field.Candies.Height; i++)
		{
			for (int j = 0; j < field.Candies.Width; j++)
			{
				ICandy candy = field.Candies.GetItem(j, i);
				Index2D candyIndex = new Index2D(j, i);
				if (previosBeesTargets.Contains(candyIndex))
				{
					continue;
				}
				if (candy is UncoloredCandy)
				{
					if (!field.Cells.GetItem(j, i).IsLockedForActions)
					{
						return candyIndex;
					}
				}
				else if (candy is UncoloredCandyUpgraded && !field.Cells.GetItem(j, i).IsLockedForActions)
				{
					upgradedCandyIndexes.Add(candyIndex);
				}
			}
		}
		if (upgradedCandyIndexes.Count > 0)
		{
			return upgradedCandyIndexes[UnityEngine.Random.Range(0, upgradedCandyIndexes.Count)];
		}
		return null;
	}

	/// <summary>
	/// Picks the unlocked filler well with the most cells in its 3x3 block that can still take
	/// filler. Because the comparison is &gt;=, the last well reaching the maximum wins, and a well
	/// with zero such cells can still be picked.
	/// </summary>
	private Index2D? FindFillerWellTarget(ICandyField field, ILevelProvider levelProvider, List<Index2D> previosBeesTargets)
	{
		if (levelProvider.LevelStats.FillerWellsCountAtScene <= 0)
		{
			return null;
		}
		int maxNewWatersCount = 0;
		Index2D? targetCell = null;
		field.Candies.ForEach(delegate(int x, int y, ICandy candy)
		{
			if ((field.Candies.GetItem(x, y) is FillerWellCandy) && !field.Cells.GetItem(x, y).IsLockedForActions)
			{
				Index2D wellIndex = new Index2D(x, y);
				if (!previosBeesTargets.Contains(wellIndex))
				{
					int aroundCellsAvailableForFillers = GetAroundCellsAvailableForFillers(field, wellIndex);
					if (aroundCellsAvailableForFillers >= maxNewWatersCount)
					{
						maxNewWatersCount = aroundCellsAvailableForFillers;
						targetCell = new Index2D(x, y);
					}
				}
			}
		});
		return targetCell;
	}

	/// <summary>
	/// Among non-blocked, unlocked cells with no filler yet, picks the lowest neighbour rating.
	/// Neighbours that already hold filler weigh half, so cells next to existing filler rate lower
	/// and are preferred.
	/// </summary>
	private Index2D? FindFillerCellTarget(ICandyField field, ILevelProvider levelProvider, Index2D beeIndex, List<Index2D> previosBeesTargets)
	{
		int minCellNeighbors = int.MaxValue;
		List<Index2D> targetCells = new List<Index2D>();
		field.Cells.ForEach(delegate(int x, int y, ICell cell)
		{
			if (!(cell is BaseBlockedCell) && !cell.IsLockedForActions && cell.FindChild(typeof(FillerCell)) == null && !previosBeesTargets.Contains(new Index2D(x, y)))
			{
				int cellNeighborsRating = GetCellNeighborsRating(field, x, y, typeof(FillerCell), 0.5f);
				if (cellNeighborsRating < minCellNeighbors)
				{
					minCellNeighbors = cellNeighborsRating;
					targetCells = new List<Index2D> { new Index2D(x, y) };
				}
				else if (cellNeighborsRating == minCellNeighbors)
				{
					targetCells.Add(new Index2D(x, y));
				}
			}
		});
		if (targetCells.Count == 0)
		{
			return null;
		}
		// Each index appears once, so removing the bee's cell from a tie of two or more leaves at
		// least one candidate.
		if (targetCells.Count > 1)
		{
			targetCells.RemoveAll((Index2D index) => index == beeIndex);
		}
		return targetCells[UnityEngine.Random.Range(0, targetCells.Count)];
	}

	/// <summary>
	/// Counts the non-blocked cells without filler in the 3x3 block, including the centre cell, so
	/// the result ranges from 0 to 9; positions off the board are skipped.
	/// </summary>
	private int GetAroundCellsAvailableForFillers(ICandyField field, Index2D cellIndex)
	{
		int count = 0;
		for (int i = cellIndex.x - 1; i <= cellIndex.x + 1; i++)
		{
			for (int j = cellIndex.y - 1; j <= cellIndex.y + 1; j++)
			{
				if (field.Cells.Contains(i, j))
				{
					ICell cell = field.Cells.GetItem(i, j);
					if (!(cell is BaseBlockedCell) && cell.FindChild(typeof(FillerCell)) == null)
					{
						count++;
					}
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Returns the first unlocked bow in row-major order that is not yet taken, or null when the
	/// stats report no bows.
	/// </summary>
	private Index2D? FindBowTarget(ICandyField field, ILevelProvider levelProvider, List<Index2D> previosBeesTargets)
	{
		if (levelProvider.LevelStats.BowsCountAtScene <= 0)
		{
			return null;
		}
		for (int i = 0; i < field.Candies.Height; i++)
		{
			for (int j = 0; j < field.Candies.Width; j++)
			{
				ICandy candy = field.Candies.GetItem(j, i);
				Index2D candyIndex = new Index2D(j, i);
				if (candy is BowCandy && !field.Cells.GetItem(j, i).IsLockedForActions && !previosBeesTargets.Contains(candyIndex))
				{
					return candyIndex;
				}
			}
		}
		return null;
	}

	private Index2D? FindBombTarget(ICandyField field, ILevelProvider levelProvider, List<Index2D> previosBeesTargets)
	{
		if (levelProvider.LevelStats.BombsCountAtScene <= 0)
		{
			return null;
		}
		// Strict < keeps the first bomb found with the smallest timer, so the bomb closest to
		// going off is hit first.
		int minimumBombTimer = int.MaxValue;
		Index2D? targetCell = null;
		field.Candies.ForEach(delegate(int x, int y, ICandy candy)
		{
			BombCandy bombCandy = field.Candies.GetItem(x, y) as BombCandy;
			if (bombCandy != null && !field.Cells.GetItem(x, y).IsLockedForActions && bombCandy.Timer < minimumBombTimer && !previosBeesTargets.Contains(new Index2D(x, y)))
			{
				minimumBombTimer = bombCandy.Timer;
				targetCell = new Index2D(x, y);
			}
		});
		return targetCell;
	}

	/// <summary>
	/// Picks a non-special candy of the requested colour with the lowest neighbour rating. Because
	/// the comparison is strict, ties go to the first one in row-major order; the result is null
	/// when there is no match.
	/// </summary>
	private Index2D? FindCandyTargetWithColor(ICandyField field, ILevelProvider levelProvider, List<Index2D> previosBeesTargets, CandyColors targetColor)
	{
		int minRating = int.MaxValue;
		Index2D? result = null;
		for (int i = 0; i < field.Candies.Height; i++)
		{
			for (int j = 0; j < field.Candies.Width; j++)
			{
				BaseColoredCandy baseColoredCandy = field.Candies.GetItem(j, i) as BaseColoredCandy;
				// A failed cast leaves null, which is not ISpecialCandy, so empty cells pass here
				// and are rejected by the null check below.
				if (baseColoredCandy is ISpecialCandy)
				{
					continue;
				}
				Index2D candyIndex = new Index2D(j, i);
				if (baseColoredCandy != null && baseColoredCandy.Color == targetColor && !field.Cells.GetItem(j, i).IsLockedForActions && !previosBeesTargets.Contains(candyIndex))
				{
					int cellNeighborsRating = GetCellNeighborsRating(field, j, i);
					if (cellNeighborsRating < minRating)
					{
						minRating = cellNeighborsRating;
						result = new Index2D(j, i);
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Fallback order: a random destructable cell with a non-null GetChild; then a bomb or clamber
	/// candy, returned at once; then a random plain candy; then a random non-activated special
	/// candy; and finally the bee's own index.
	/// </summary>
	private Index2D GetRandomCellTarget(ICandyField field, Index2D beeIndex, List<Index2D> previosBeesTargets)
	{
		List<Index2D> availableIndexes = new List<Index2D>();
		field.Cells.ForEach(delegate(int x, int y, ICell cell)
		{
			if (cell.IsDestructable && cell.GetChild != null && (beeIndex.x != x || beeIndex.y != y) && !previosBeesTargets.Contains(new Index2D(x, y)))
			{
				availableIndexes.Add(new Index2D(x, y));
			}
		});
		if (availableIndexes.Count > 0)
		{
			return availableIndexes[UnityEngine.Random.Range(0, availableIndexes.Count)];
		}
		List<Index2D> specialCandyIndexes = new List<Index2D>();
		for (int i = 0; i < field.Candies.Height; i++)
		{
			for (int j = 0; j < field.Candies.Width; j++)
			{
				ICandy candy = field.Candies.GetItem(j, i);
				Index2D candyIndex = new Index2D(j, i);
				ISpecialCandy specialCandy = candy as ISpecialCandy;
				// Skips empty, indestructible and already-activated special candies, as well as
				// the bee's cell and earlier targets.
				if (candy == null || !candy.IsDestoyable || (specialCandy != null && specialCandy.IsActivated) || (beeIndex.x == j && beeIndex.y == i) || previosBeesTargets.Contains(candyIndex))
				{
					continue;
				}
				if (candy is BombCandy || candy is ClamberCandy)
				{
					return candyIndex;
				}
				if (specialCandy == null)
				{
					availableIndexes.Add(candyIndex);
				}
				else
				{
					specialCandyIndexes.Add(candyIndex);
				}
			}
		}
		if (availableIndexes.Count > 0)
		{
			return availableIndexes[UnityEngine.Random.Range(0, availableIndexes.Count)];
		}
		if (specialCandyIndexes.Count > 0)
		{
			return specialCandyIndexes[UnityEngine.Random.Range(0, specialCandyIndexes.Count)];
		}
		// Returning the bee's own index means the bee hits its own cell when nothing else is left.
		return beeIndex;
	}

	/// <summary>
	/// Matches cells that are of type T or have a child of type T. Lock state is not checked here.
	/// Among the lowest neighbour ratings one cell is picked at random, and the bee's cell is
	/// dropped when the tie has others.
	/// </summary>
	private Index2D? FindCellWithLowestNeighbors<T>(ICandyField field, Index2D beeIndex, List<Index2D> previosBeesTargets) where T : ICell
	{
		int minCellNeighbors = int.MaxValue;
		List<Index2D> targetCells = new List<Index2D>();
		field.Cells.ForEach(delegate(int x, int y, ICell cell)
		{
			if ((cell is T || cell.FindChild(typeof(T)) != null) && !previosBeesTargets.Contains(new Index2D(x, y)))
			{
				int cellNeighborsRating = GetCellNeighborsRating(field, x, y);
				if (cellNeighborsRating < minCellNeighbors)
				{
					minCellNeighbors = cellNeighborsRating;
					targetCells = new List<Index2D> { new Index2D(x, y) };
				}
				else if (cellNeighborsRating == minCellNeighbors)
				{
					targetCells.Add(new Index2D(x, y));
				}
			}
		});
		if (targetCells.Count == 0)
		{
			return null;
		}
		if (targetCells.Count > 1)
		{
			targetCells.RemoveAll((Index2D index) => index == beeIndex);
		}
		return targetCells[UnityEngine.Random.Range(0, targetCells.Count)];
	}

	/// <summary>
	/// Adds 100 for each orthogonal and 50 for each diagonal non-blocked neighbour, scaled by the
	/// factor when the neighbour has a child of the given type, and rounds each term. An interior
	/// cell with eight open neighbours rates 600, and a corner cell rates 250, so lower values mean
	/// more enclosed cells.
	/// </summary>
	private int GetCellNeighborsRating(ICandyField field, int cellX, int cellY, Type changeRatingCellsByType = null, float cellsByTypeRatingFactor = 1f)
	{
		int rating = 0;
		for (int i = cellX - 1; i <= cellX + 1; i++)
		{
			for (int j = cellY - 1; j <= cellY + 1; j++)
			{
				// The centre cell is not its own neighbour.
				if (i == cellX && j == cellY)
				{
					continue;
				}
				if (field.Cells.Contains(i, j))
				{
					ICell cell = field.Cells.GetItem(i, j);
					if (!(cell is BaseBlockedCell))
					{
						float weight = 100f;
						if (IsDiagonal(cellX, cellY, i, j))
						{
							weight *= 0.5f;
						}
						if (changeRatingCellsByType != null && cell.FindChild(changeRatingCellsByType) != null)
						{
							weight *= cellsByTypeRatingFactor;
						}
						rating += Mathf.RoundToInt(weight);
					}
				}
			}
		}
		return rating;
	}

	/// <summary>
	/// True only when both coordinates differ; within the 3x3 loop this means one of the four
	/// corner positions.
	/// </summary>
	private bool IsDiagonal(int x1, int y1, int x2, int y2)
	{
		if (x1 == x2)
		{
			return false;
		}
		if (y1 == y2)
		{
			return false;
		}
		return true;
	}
}
