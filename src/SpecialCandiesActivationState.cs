/*
 * Resolves activated special candies in rounds until no new ones trigger, then hands over to
 * FillingCandiesState. Each round runs the matcher for every candy in it, removes and scores the
 * candies and cells hit, and queues effect and destroy commands. Specials caught in the blast are
 * gathered in _reactivatedSpecialCandiesIndexes and fed back into the field's activated list as
 * the next round. Two-activation candies whose ActivationIndex is above zero are left out of later
 * rounds and are still in that list when the loop ends.
 */
using System.Collections.Generic;
using System.Linq;

public class SpecialCandiesActivationState : BaseCandyFieldState
{
	/// <summary>
	/// Specials hit in the current round, plus carried cross candies. ActivateSpecialCandies reads
	/// it for the view command; the set is then pushed back into the field list and cleared.
	/// </summary>
	private readonly HashSet<Index2D> _reactivatedSpecialCandiesIndexes = new HashSet<Index2D>();

	public SpecialCandiesActivationState(ICandyField field, ILevelProvider levelProvider)
		: base(field, levelProvider)
	{
	}

	private List<Index2D> GetFirstActivatedCandy()
	{
		List<Index2D> candiesToActivate = new List<Index2D>();
		candiesToActivate.Add(base._field.ActivatedSpecialCandies.FirstOrDefault());
		return candiesToActivate;
	}

	private List<Index2D> GetNotIntersectedActivatedCandies()
	{
		List<Index2D> candiesToActivate = new List<Index2D>();
		foreach (Index2D activatedSpecialCandy in base._field.ActivatedSpecialCandies)
		{
			if (CanActivateSpecialCandyInRound(candiesToActivate, activatedSpecialCandy))
			{
				candiesToActivate.Add(activatedSpecialCandy);
			}
		}
		return candiesToActivate;
	}

	/// <summary>
	/// Two TwistCandy items with the same Disposition clash when vertical ones share a column or
	/// horizontal ones share a row. Any other candy passes.
	/// </summary>
	private bool CanActivateSpecialCandyInRound(List<Index2D> candiesToActivate, Index2D index)
	{
		System.Nullable<Disposition> disposition = ((base._field.Candies.GetItem(index) as ISpecialCandy) as TwistCandy)?.Disposition;
		foreach (Index2D otherIndex in candiesToActivate)
		{
			System.Nullable<Disposition> otherDisposition = ((base._field.Candies.GetItem(otherIndex) as ISpecialCandy) as TwistCandy)?.Disposition;
			if (disposition.HasValue && disposition == otherDisposition && ((disposition == Disposition.Vertical && otherIndex.x == index.x) || (disposition == Disposition.Horisontal && otherIndex.y == index.y)))
			{
				return false;
			}
		}
		return true;
	}

	public override ICandyFieldState ProcessState()
	{
		if (base._field.ActivatedSpecialCandies.Count <= 0)
		{
			return new FillingCandiesState(base._field, base._levelProvider);
		}
		// The first round takes every activated candy, cross candies included.
		List<Index2D> candiesToActivate = base._field.ActivatedSpecialCandies.ToList();
		do
		{
			ActivateSpecialCandies(candiesToActivate);
			// The field list is emptied and refilled from the collected specials, which become the
			// next round's input.
			base._field.ActivatedSpecialCandies.Clear();
			foreach (Index2D reactivatedSpecialCandiesIndex in _reactivatedSpecialCandiesIndexes)
			{
				base._field.ActivateCandyAtIndex(reactivatedSpecialCandiesIndex, false);
			}
			_reactivatedSpecialCandiesIndexes.Clear();
			// Cross candies are left out. While others still activate, they go back into the carry
			// set, so they return to the field list after the next round.
			candiesToActivate = ActivatedCandiesWithoutCross2();
			if (candiesToActivate.Count > 0)
			{
				foreach (Index2D activatedSpecialCandy in base._field.ActivatedSpecialCandies)
				{
					if (IsActiveCrossCandy(activatedSpecialCandy))
					{
						_reactivatedSpecialCandiesIndexes.Add(activatedSpecialCandy);
					}
				}
			}
			SendDeferredCommands();
		}
		while (candiesToActivate.Count > 0);
		return new FillingCandiesState(base._field, base._levelProvider);
	}

	private bool IsActiveCrossCandy(Index2D index)
	{
		if (base._field.Candies.GetItem(index) is ITwoActivationCandy)
		{
			return (base._field.Candies.GetItem(index) as ITwoActivationCandy).ActivationIndex > 0;
		}
		return false;
	}

	private List<Index2D> ActivatedCandiesWithoutCross2()
	{
		HashSet<Index2D> candiesWithoutCross = new HashSet<Index2D>();
		foreach (Index2D activatedSpecialCandy in base._field.ActivatedSpecialCandies)
		{
			if (!IsActiveCrossCandy(activatedSpecialCandy))
			{
				candiesWithoutCross.Add(activatedSpecialCandy);
			}
		}
		return candiesWithoutCross.ToList();
	}

	private void ActivateSpecialCandies(IEnumerable<Index2D> activatedSpecialCandies)
	{
		ParallelCommand effectsCommand = new ParallelCommand();
		ParallelCommand removeCommand = new ParallelCommand();
		ActivateSpecialCandiesCommand activateSpecialCandiesCommand = new ActivateSpecialCandiesCommand();
		foreach (Index2D activatedSpecialCandy in activatedSpecialCandies)
		{
			ProcessSpecialCandy(activatedSpecialCandy, effectsCommand, removeCommand);
		}
		// Specials caught this round that are not waiting cross candies and were not already
		// activated in it are marked active in the view.
		foreach (Index2D reactivatedSpecialCandiesIndex in _reactivatedSpecialCandiesIndexes)
		{
			if (!IsActiveCrossCandy(reactivatedSpecialCandiesIndex) && !activatedSpecialCandies.Contains(reactivatedSpecialCandiesIndex))
			{
				activateSpecialCandiesCommand.Append(reactivatedSpecialCandiesIndex);
			}
		}
		if (effectsCommand.Commands.Count > 0)
		{
			CommandsQueue.Instance.Push(effectsCommand);
		}
		// Removal and activation are pushed after the effects, both together whenever either has
		// content.
		if (removeCommand.Commands.Count > 0 || activateSpecialCandiesCommand.Indexes.Count > 0)
		{
			CommandsQueue.Instance.Push(removeCommand);
			CommandsQueue.Instance.Push(activateSpecialCandiesCommand);
		}
	}

	private void ProcessSpecialCandy(Index2D index, ParallelCommand effectsCommand, ParallelCommand removeCommand)
	{
		ICandy candy = base._field.Candies.GetItem(index);
		// Empty cells and candies without a registered matcher are skipped.
		if (candy == null)
		{
			return;
		}
		ICandyMatcher candyMatcher = CandyMatchersRegistry.GetCandyMatcher(candy);
		if (candyMatcher == null)
		{
			return;
		}
		SpecialCandyMatchInfo specialCandyMatchInfo = candyMatcher.OnCandyMatched(candy, index, base._field, base._levelProvider);
		// Staggers by order in the round: the third processed candy gets 2 *
		// SpecialCandiesRowActivationTimeout for both its effect and its destroy command.
		float timeout = FieldSettings.SpecialCandiesRowActivationTimeout * removeCommand.Commands.Count;
		if (specialCandyMatchInfo.EffectCommand != null)
		{
			specialCandyMatchInfo.EffectCommand.Timeout = timeout;
			effectsCommand.Append(specialCandyMatchInfo.EffectCommand);
		}
		// Scores are taken before RemoveCandy clears the hit candies.
		List<KeyValuePair<Index2D, int>> scoresForRemovedCandies = GetScoresForRemovedCandies(specialCandyMatchInfo.DestroyItemsCommand.CandyIndexes, 1f, ignoreSpecials: false);
		specialCandyMatchInfo.DestroyItemsCommand.AppendScoresForCandies(scoresForRemovedCandies);
		specialCandyMatchInfo.DestroyItemsCommand.CandyIndexes.ForEach(RemoveCandy);
		if (base._levelProvider.LevelStats.GameStatus == GameState.Win && candy is TwistCandy && (candy as TwistCandy).IsBonus)
		{
			ProcessBonusTwistActivation(index, candy);
		}
		List<KeyValuePair<Index2D, ICell>> cells = RemoveCellsInIndexes(specialCandyMatchInfo.CellsToProcess);
		specialCandyMatchInfo.DestroyItemsCommand.AppendCells(cells);
		List<KeyValuePair<Index2D, int>> scoresForRemovedCells = GetScoresForRemovedCells(cells);
		specialCandyMatchInfo.DestroyItemsCommand.AppendScoresForCells(scoresForRemovedCells);
		specialCandyMatchInfo.DestroyItemsCommand.Timeout = timeout;
		removeCommand.Append(specialCandyMatchInfo.DestroyItemsCommand);
		specialCandyMatchInfo.SpecialCandies.ForEach(delegate(Index2D ind)
		{
			_reactivatedSpecialCandiesIndexes.Add(ind);
		});
		if (specialCandyMatchInfo.AdditionalCommand != null)
		{
			CommandsQueue.Instance.Push(specialCandyMatchInfo.AdditionalCommand);
		}
		// An explicit filler list replaces the default, which spawns fillers in the processed
		// cells and at the chained specials' positions.
		if (specialCandyMatchInfo.CellsToSpawnFillers != null && specialCandyMatchInfo.CellsToSpawnFillers.Count > 0)
		{
			PushSpawnFillersCommandAndAddScores(SpawnFillers(specialCandyMatchInfo.CellsToSpawnFillers));
			return;
		}
		SpawnFillerCellsInMathedCells(specialCandyMatchInfo.CellsToProcess, index);
		SpawnFillerCellsInMathedCells(specialCandyMatchInfo.SpecialCandies, index);
	}

	private void ProcessBonusTwistActivation(Index2D index, ICandy candy)
	{
	}
}
