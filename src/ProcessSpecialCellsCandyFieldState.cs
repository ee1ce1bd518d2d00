/*
 * Advances special cells and candies once per player move. ProcessState goes straight to the
 * status check when the move was already handled or play has ended. Otherwise it may grow one
 * popcorn, ticks bombs (a bomb reaching zero calls Loose) and lets ready cannons drop jelly. It
 * then records the move as processed, climbs clambers one row, lets crystals recolor neighbours
 * and spawns new clambers. Each step edits the field model and pushes view commands to
 * CommandsQueue. Moved clambers send the field back to falling, recolored candies send it to
 * matching, and otherwise it goes on to the status check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProcessSpecialCellsCandyFieldState : BaseCandyFieldState
{
	/// <summary>
	/// Four orthogonal neighbour offsets, tried in random order when placing new popcorn.
	/// </summary>
	private static readonly List<Index2D> _deltaIndexes;

	public ProcessSpecialCellsCandyFieldState(ICandyField field, ILevelProvider levelProvider)
		: base(field, levelProvider)
	{
		// The game state controller runs as soon as the state is built, before ProcessState.
		levelProvider.GameStateController.ProcessGameState();
	}

	static ProcessSpecialCellsCandyFieldState()
	{
		List<Index2D> deltaIndexes = new List<Index2D>();
		deltaIndexes.Add(new Index2D(-1, 0));
		deltaIndexes.Add(new Index2D(1, 0));
		deltaIndexes.Add(new Index2D(0, -1));
		deltaIndexes.Add(new Index2D(0, 1));
		_deltaIndexes = deltaIndexes;
	}

	public override ICandyFieldState ProcessState()
	{
		// Equal counters mean this move was already handled, so special cells act once per move
		// and never outside Playing.
		if (base._levelProvider.LevelStats.LastProcessedCandyMoves == base._levelProvider.LevelStats.CandyMoves || base._levelProvider.LevelStats.GameStatus != GameState.Playing)
		{
			return new CheckStatusFieldState(base._field, base._levelProvider);
		}
		if (base._levelProvider.LevelStats.SpawnPopcornAwailable)
		{
			SpawnPopcorn();
			// The flag is cleared after one attempt whether or not a popcorn found room.
			base._levelProvider.LevelStats.SpawnPopcornAwailable = false;
		}
		if (ProcessBombs())
		{
			// A blast ends the level through Loose, but the remaining steps still run.
			Loose();
		}
		ProcessCannons();
		// Recorded after bombs and cannons but before clambers and crystals; the guard at the top
		// depends on it.
		base._levelProvider.LevelStats.LastProcessedCandyMoves = base._levelProvider.LevelStats.CandyMoves;
		bool clambersProcessed = ProcessClambers();
		bool crystalsChangedColors = ProcessCrystals();
		ProcessClambersSpawn();
		// Falling wins over matching when clambers were processed and crystals recolored in the
		// same move.
		if (clambersProcessed)
		{
			return new MovingCandyFieldState(base._field, base._levelProvider);
		}
		if (crystalsChangedColors)
		{
			return new MatchingCandyFieldState(base._field, base._levelProvider, null);
		}
		return new CheckStatusFieldState(base._field, base._levelProvider);
	}

	/// <summary>
	/// Each bomb not created on the current move loses one tick and sends its new timer to the
	/// view. Once one reaches 0 (a timer of 1 drops to 0), later bombs in the scan are skipped for
	/// that move. The command is pushed even when empty.
	/// </summary>
	private bool ProcessBombs()
	{
		if (base._levelProvider.LevelStats.BombsCountAtScene <= 0)
		{
			return false;
		}
		bool isBlast = false;
		ParallelCommand commands = new ParallelCommand();
		base._field.Candies.ForEach(delegate(int x, int y, ICandy candy)
		{
			if (!isBlast)
			{
				BombCandy bombCandy = candy as BombCandy;
				if (bombCandy != null && bombCandy.CreationMoveCount != base._levelProvider.LevelStats.CandyMoves)
				{
					bombCandy.Timer--;
					commands.Append(new UpdateBombTimerCommand(new Index2D(x, y), bombCandy.Timer));
					if (bombCandy.Timer <= 0)
					{
						isBlast = true;
						commands.Append(new BlastBombCommand(new Index2D(x, y)));
					}
				}
			}
		});
		CommandsQueue.Instance.Push(commands);
		return isBlast;
	}

	/// <summary>
	/// True whenever any clamber is on the scene, even if none could move. Commands are pushed one
	/// by one, so each climb is its own queued step.
	/// </summary>
	private bool ProcessClambers()
	{
		if (base._levelProvider.LevelStats.ClambersCountAtScene <= 0)
		{
			return false;
		}
		List<ICommand> commands = new List<ICommand>();
		base._field.Candies.ForEach(delegate(int x, int y, ICandy candy)
		{
			if (candy is ClamberCandy)
			{
				MoveClamberUp(x, y, y - 1, commands);
			}
		});
		foreach (ICommand command in commands)
		{
			CommandsQueue.Instance.Push(command);
		}
		return true;
	}

	/// <summary>
	/// Off the field returns true with no change. A cell that is neither destructable nor available
	/// for candy, a locked cell, an empty cell or another clamber returns false. Otherwise the
	/// candies swap, the clamber's old index gets a ClamberLockCell and a view command is recorded.
	/// </summary>
	private bool MoveClamberUp(int clamberX, int clamberY, int targetY, List<ICommand> commands)
	{
		if (!base._field.Cells.Contains(clamberX, targetY))
		{
			return true;
		}
		ICell targetCell = base._field.Cells.GetItem(clamberX, targetY);
		if (!targetCell.IsDestructable && !targetCell.IsAvailableForCandy)
		{
			return false;
		}
		if (targetCell.IsLockedForActions)
		{
			return false;
		}
		ICandy targetCandy = base._field.Candies.GetItem(clamberX, targetY);
		if (targetCandy == null || targetCandy is ClamberCandy)
		{
			return false;
		}
		Index2D clamberIndex = new Index2D(clamberX, clamberY);
		Index2D targetIndex = new Index2D(clamberX, targetY);
		SwitchCandies(clamberIndex, targetIndex, fromUserAction: false);
		base._field.Cells.GetItem(clamberIndex).AddChild(new ClamberLockCell());
		commands.Add(new MoveClamberUpCommand(clamberIndex, targetIndex));
		return true;
	}

	/// <summary>
	/// Candidates are unlocked metadata clamber-spawn cells holding an OrdynaryCandy; CellsMap is
	/// indexed [y][x]. After shuffling, candies are replaced one at a time and keep their color,
	/// until NeedToAllocateClamber turns false or candidates run out. The do-while always makes one
	/// replacement, which is valid because the list is not empty.
	/// </summary>
	private bool ProcessClambersSpawn()
	{
		if (!CandyAllocationHelper.NeedToAllocateClamber(base._levelProvider.LevelStats, AppModel.LevelModel.Metadata))
		{
			return false;
		}
		List<Index2D> availableSpawnClamberIndexes = new List<Index2D>();
		base._field.Cells.ForEach(delegate(int x, int y, ICell cell)
		{
			if (AppModel.LevelModel.Metadata.CellsMap[y][x].IsClamberSpawn && !cell.IsLockedForActions && base._field.Candies.GetItem(x, y) is OrdynaryCandy)
			{
				availableSpawnClamberIndexes.Add(new Index2D(x, y));
			}
		});
		if (availableSpawnClamberIndexes.Count <= 0)
		{
			return false;
		}
		List<Index2D> candidateIndexes = DataUtils.RandomizeList(availableSpawnClamberIndexes).ToList();
		ChangeCandiesCommand changeCandiesCommand = new ChangeCandiesCommand(0);
		int usedCandidatesCount = 0;
		do
		{
			Index2D? spawnIndex = candidateIndexes[usedCandidatesCount++];
			OrdynaryCandy ordynaryCandy = base._field.Candies.GetItem(spawnIndex.Value) as OrdynaryCandy;
			ClamberCandy clamberCandy = CandyAllocationHelper.AllocateClamber(base._levelProvider.LevelStats, AppModel.LevelModel.Metadata, ordynaryCandy.Color);
			base._field.Candies.SetItem(spawnIndex.Value, clamberCandy);
			changeCandiesCommand.Append(spawnIndex.Value, clamberCandy);
		}
		while (usedCandidatesCount < candidateIndexes.Count && CandyAllocationHelper.NeedToAllocateClamber(base._levelProvider.LevelStats, AppModel.LevelModel.Metadata));
		CommandsQueue.Instance.Push(changeCandiesCommand);
		return true;
	}

	private void ProcessCannons()
	{
		List<Index2D> cannonIndexes = base._field.AllCellsByType(typeof(CannonCell), true);
		if (cannonIndexes.Count == 0)
		{
			return;
		}
		// The jelly list is built and shuffled once, and each ready cannon takes the next entry,
		// so no two cannons target the same cell in a move.
		List<Index2D> availableJellyIndexes = DataUtils.RandomizeList(GetAvailableCellsToSpawnJelly()).ToList();
		List<ICommand> commands = new List<ICommand>();
		foreach (Index2D cannonIndex in cannonIndexes)
		{
			if (availableJellyIndexes.Count <= 0)
			{
				break;
			}
			CannonCell cannonCell = base._field.Cells.GetItem(cannonIndex).FindChild(typeof(CannonCell)) as CannonCell;
			// Only cannons whose LockStage is 0 or less fire; once cells run out the rest stay
			// idle.
			if (cannonCell.LockStage <= 0)
			{
				Index2D jellyIndex = availableJellyIndexes[0];
				availableJellyIndexes.RemoveAt(0);
				commands.Add(GetSpawnJellyCommand(jellyIndex, cannonIndex));
			}
		}
		if (commands.Count > 0)
		{
			CommandsQueue.Instance.Push(new ParallelCommand(commands));
		}
	}

	/// <summary>
	/// Each crystal recolors at most one neighbour. changedIndexes doubles as the ignore list, so
	/// no candy is recolored twice in one pass, and the result is true when any candy changed.
	/// </summary>
	private bool ProcessCrystals()
	{
		List<Index2D> crystalIndexes = base._field.AllCellsByType(typeof(CrystalCell), true);
		if (crystalIndexes.Count == 0)
		{
			return false;
		}
		List<Index2D> changedIndexes = new List<Index2D>();
		List<ICommand> commands = new List<ICommand>();
		foreach (Index2D crystalIndex in crystalIndexes)
		{
			CandyColors color = ((base._field.Cells.GetItem(crystalIndex) as FreeCell).FindChild(typeof(CrystalCell)) as CrystalCell).Color;
			ChangeAroundCandyColor(crystalIndex, color, changedIndexes, commands);
		}
		if (commands.Count > 0)
		{
			CommandsQueue.Instance.Push(new ParallelCommand(commands));
		}
		return changedIndexes.Count > 0;
	}

	/// <summary>
	/// Picks at random among neighbours holding an unlocked OrdynaryCandy of another color that
	/// were not already changed. The candy is replaced by a new one in the crystal's color that
	/// keeps WithBonusTime, and cell state is refreshed at that index.
	/// </summary>
	private bool ChangeAroundCandyColor(Index2D index, CandyColors color, List<Index2D> ignoreIndexes, List<ICommand> commands)
	{
		List<Index2D> aroundIndexes = GetAroundIndexes(index, true);
		List<Index2D> candidateIndexes = new List<Index2D>();
		foreach (Index2D aroundIndex in aroundIndexes)
		{
			if (base._field.Cells.Contains(aroundIndex))
			{
				ICell cell = base._field.Cells.GetItem(aroundIndex);
				OrdynaryCandy ordynaryCandy = base._field.Candies.GetItem(aroundIndex) as OrdynaryCandy;
				if (ordynaryCandy != null && ordynaryCandy.Color != color && !cell.IsLockedForActions && !ignoreIndexes.Contains(aroundIndex))
				{
					candidateIndexes.Add(aroundIndex);
				}
			}
		}
		if (candidateIndexes.Count == 0)
		{
			return false;
		}
		Index2D changedIndex = candidateIndexes[Random.Range(0, candidateIndexes.Count)];
		ignoreIndexes.Add(changedIndex);
		OrdynaryCandy replacedCandy = base._field.Candies.GetItem(changedIndex) as OrdynaryCandy;
		OrdynaryCandy recoloredCandy = new OrdynaryCandy(color, replacedCandy.WithBonusTime);
		base._field.Candies.SetItem(changedIndex, recoloredCandy);
		UpdateCellsStateIndex(changedIndex.x, changedIndex.y);
		commands.Add(new ChangeCandyColorCommand(index, changedIndex, recoloredCandy));
		return true;
	}

	/// <summary>
	/// Existing popcorn cells count as sources only when the level reports some on the field; every
	/// PopcornPecsCell counts. Sources are tried in random order, and the first one with a usable
	/// neighbour grows one popcorn, so at most one spawns per call.
	/// </summary>
	private bool SpawnPopcorn()
	{
		List<Index2D> sourceIndexes = ((AppModel.LevelModel.PopcornsOnFieldCount <= 0) ? new List<Index2D>() : base._field.AllCellsByType(typeof(PopcornCell), cash: false));
		sourceIndexes.AddRange(base._field.AllCellsByType(typeof(PopcornPecsCell), true));
		if (sourceIndexes.Count <= 0)
		{
			return false;
		}
		foreach (Index2D sourceIndex in DataUtils.RandomizeList(sourceIndexes))
		{
			Index2D? aroundCellToSpawnPopcorn = GetAroundCellToSpawnPopcorn(sourceIndex);
			if (aroundCellToSpawnPopcorn.HasValue)
			{
				SpawnPopcorn(sourceIndex, aroundCellToSpawnPopcorn.Value);
				return true;
			}
		}
		return false;
	}

	private void SpawnPopcorn(Index2D sourceIndex, Index2D allocationIndex)
	{
		PopcornCell popcornCell = new PopcornCell();
		base._field.Cells.GetItem(allocationIndex).AddChild(popcornCell);
		// Raising the count makes existing popcorn a source on later moves.
		AppModel.LevelModel.PopcornsOnFieldCount++;
		CommandsQueue.Instance.Push(new SpawnCellCommand(allocationIndex, popcornCell));
	}

	private Index2D? GetAroundCellToSpawnPopcorn(Index2D index)
	{
		foreach (Index2D deltaIndex in DataUtils.RandomizeList(_deltaIndexes))
		{
			if (CellAvailableForPopcorn(index.x + deltaIndex.x, index.y + deltaIndex.y))
			{
				return new Index2D(index.x + deltaIndex.x, index.y + deltaIndex.y);
			}
		}
		return null;
	}

	private bool CellAvailableForPopcorn(int x, int y)
	{
		// A popcorn target must be on the field, hold a candy, be unlocked and not hold a clamber.
		return base._field.Cells.Contains(x, y) && base._field.Candies.GetItem(x, y) != null && !base._field.Cells.GetItem(x, y).IsLockedForActions && !(base._field.Candies.GetItem(x, y) is ClamberCandy);
	}

	private ICommand GetSpawnJellyCommand(Index2D jellyIndex, Index2D cannonIndex)
	{
		// A cell that already has jelly gets a StarJellyCell on top, otherwise a plain JellyCell.
		ICell cell = ((base._field.Cells.GetItem(jellyIndex).FindChild(typeof(JellyCell)) != null) ? ((ICell)new StarJellyCell()) : ((ICell)new JellyCell()));
		base._field.Cells.GetItem(jellyIndex).AddChild(cell);
		return new CannonSpawnCellCommand(cannonIndex, jellyIndex, cell);
	}

	private bool CellAvailableForJelly(ICell cell, int x, int y)
	{
		// Jelly targets must lie within the width and height bounds, hold a candy and be unlocked.
		if (y >= 0 && y < FieldSettings.Height && x >= 0 && x < FieldSettings.Width && base._field.Candies.GetItem(x, y) != null && !cell.IsLockedForActions)
		{
			return true;
		}
		return false;
	}

	private List<Index2D> GetAvailableCellsToSpawnJelly()
	{
		List<Index2D> result = new List<Index2D>();
		base._field.Cells.ForEach(delegate(int x, int y, ICell cell)
		{
			if (CellAvailableForJelly(cell, x, y))
			{
				result.Add(new Index2D(x, y));
			}
		});
		return result;
	}
}
