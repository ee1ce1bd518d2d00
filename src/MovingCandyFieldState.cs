/*
 * Drops candies into empty cells after a removal, builds the animation commands for it and picks
 * the next field state. ProcessState gathers start cells at the head of each falling run. It walks
 * each run through portals, building staggered move commands and updating the model with MoveCandy
 * as it goes. It then fills spawn points with new candies whose start is held back until the moves
 * are under way. Stuck fruits are shifted diagonally before the fall and, if some can still slide,
 * again after the fall batch is pushed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MovingCandyFieldState : BaseMovingCandyFieldState
{
	/// <summary>
	/// Shared by all instances and flipped in each constructor. The first instance turns it false
	/// and scans columns 8 down to 0, and the next turns it true and scans 0 up to 8. Consecutive
	/// passes therefore alternate the column order used by GetStartProcessingIndexes and
	/// GetSpawnCanidesCommands.
	/// </summary>
	private static bool _forwardXDirection = true;

	/// <summary>
	/// Counts candies already sent through each portal output during one start-index walk, so later
	/// ones can wait behind them. Cleared after every walk in GetMoveCandiesCommandsList.
	/// </summary>
	private readonly Dictionary<Index2D, int> _teleportedByIndex = new Dictionary<Index2D, int>();

	/// <summary>
	/// Candies already given a move by this instance; each pass builds a new state, so the list
	/// covers one pass.
	/// </summary>
	private readonly List<ICandy> _movedCandies = new List<ICandy>();

	public MovingCandyFieldState(ICandyField field, ILevelProvider levelProvider)
		: base(field, levelProvider)
	{
		_forwardXDirection = !_forwardXDirection;
	}

	public override ICandyFieldState ProcessState()
	{
		List<Index2D> startProcessingIndexes = GetStartProcessingIndexes();
		MoveStuckFruitsIfNeed();
		float maxSpawnTimeout = 0f;
		List<ICommand> moveCandiesCommandsList = GetMoveCandiesCommandsList(startProcessingIndexes, ref maxSpawnTimeout);
		// When any candy moved, spawns wait for the larger of the stagger total and 0.24 s; with
		// no moves they may start at once.
		maxSpawnTimeout = Mathf.Max(maxSpawnTimeout, (moveCandiesCommandsList.Count > 0) ? 0.24f : 0f);
		if (FieldHasStuckFruitsAvailableForMoving())
		{
			if (moveCandiesCommandsList.Count > 0)
			{
				// The fall batch is pushed on its own before the second stuck-fruit pass, so those
				// diagonal moves queue after it. Spawns then come in a later command, which is why
				// their timeout is reset to 0.
				CommandsQueue.Instance.Push(new ParallelCommand(moveCandiesCommandsList));
				moveCandiesCommandsList.Clear();
				maxSpawnTimeout = 0f;
			}
			MoveStuckFruitsIfNeed();
		}
		List<ICommand> spawnCanidesCommands = GetSpawnCanidesCommands(maxSpawnTimeout);
		moveCandiesCommandsList.AddRange(spawnCanidesCommands);
		if (moveCandiesCommandsList.Count > 0)
		{
			CommandsQueue.Instance.Push(new ParallelCommand(moveCandiesCommandsList));
		}
		// Loops into another moving pass while fruits remain to be removed, or while this pass
		// moved something and cells are still empty. A pass that moved nothing ends here even with
		// holes.
		if (HasFruitsToRemove() || (moveCandiesCommandsList.Count > 0 && FieldContainsNotFilledCells()))
		{
			return new MovingCandyFieldState(_field, _levelProvider);
		}
		return new MatchingCandyFieldState(_field, _levelProvider, null);
	}

	/// <summary>
	/// Returns false at once when no fruits have been spawned. Otherwise each stuck fruit with an
	/// open diagonal cell gets its own ParallelCommand with no stagger, and the model is updated as
	/// the loops go.
	/// </summary>
	private bool MoveStuckFruitsIfNeed()
	{
		if (_levelProvider.LevelStats.SpawnedFruitsCount <= 0)
		{
			return false;
		}
		bool result = false;
		for (int x = 0; x < FieldSettings.Width; x++)
		{
			for (int y = 0; y < FieldSettings.Height; y++)
			{
				if (IsStuckFruitCandyAtPosition(x, y) && FindAvailableDiagonalCell(x, y, ignoreTopFilling: true).HasValue)
				{
					List<ICommand> moveCandyCommands = GetMoveCandyCommands(x, y, 0, ingoreTopFilling: true);
					if (moveCandyCommands.Count > 0)
					{
						CommandsQueue.Instance.Push(new ParallelCommand(moveCandyCommands));
						result = true;
					}
				}
			}
		}
		return result;
	}

	private bool FieldContainsNotFilledCells()
	{
		for (int x = 0; x < FieldSettings.Width; x++)
		{
			for (int y = 0; y < FieldSettings.Height; y++)
			{
				FreeCell freeCell = _field.Cells.GetItem(x, y) as FreeCell;
				// An empty, unlocked FreeCell that accepts candies means the fall left a hole.
				if (freeCell != null && !freeCell.IsLockedForActions && freeCell.IsAvailableForCandy && _field.Candies.GetItem(x, y) == null)
				{
					return true;
				}
			}
		}
		return false;
	}

	private List<ICommand> GetMoveCandiesCommandsList(List<Index2D> startProcessingIndexes, ref float maxSpawnTimeout)
	{
		List<ICommand> commands = new List<ICommand>();
		int maxMovedCount = 0;
		foreach (Index2D startProcessingIndex in startProcessingIndexes)
		{
			int movedCount = AppendMoveCandiesCommandsFromIndex(commands, startProcessingIndex, startProcessingIndexes);
			if (movedCount > maxMovedCount)
			{
				maxMovedCount = movedCount;
			}
			_teleportedByIndex.Clear();
		}
		// The longest run sets the spawn wait, e.g. runs moving 2 and 4 candies give 4 *
		// FallCandiesDelay.
		maxSpawnTimeout = maxMovedCount * FieldSettings.FallCandiesDelay;
		return commands;
	}

	private int AppendMoveCandiesCommandsFromIndex(List<ICommand> commands, Index2D startIndex, List<Index2D> startProcessingIndexes)
	{
		int x = startIndex.x;
		int y = startIndex.y;
		int movedCount = 0;
		// Steps y down by one, or jumps from a portal output to its input, until the walk leaves
		// the field or reaches another start index. The first step is exempt so the walk can begin
		// on its own start index.
		for (int i = 0; _field.Cells.Contains(x, y) && (i == 0 || !startProcessingIndexes.Contains(new Index2D(x, y))); i++)
		{
			// A candy that already slid here in this pass falls on in the next one, so one batch
			// never moves the same view twice.
			if (CandyCanBeMoved(new Index2D(x, y)) && CanBeMoved(x, y) && !_movedCandies.Contains(_field.Candies.GetItem(x, y)))
			{
				_movedCandies.Add(_field.Candies.GetItem(x, y));
				// movedCount is the stagger slot: the third candy moved in a run starts 2 *
				// FallCandiesDelay late.
				commands.AddRange(GetMoveCandyCommands(x, y, movedCount));
				movedCount++;
			}
			FreeCell freeCell = _field.Cells.GetItem(x, y) as FreeCell;
			if (freeCell != null && freeCell.IsPortalOut)
			{
				x = freeCell.PortaInIndex.x;
				y = freeCell.PortaInIndex.y;
			}
			else
			{
				y--;
			}
		}
		return movedCount;
	}

	private int GetTeleportedCount(Index2D teleportOutIndex)
	{
		if (!_teleportedByIndex.ContainsKey(teleportOutIndex))
		{
			return 0;
		}
		return _teleportedByIndex[teleportOutIndex];
	}

	private void IncreseTeleportedCount(Index2D teleportOutIndex)
	{
		if (!_teleportedByIndex.ContainsKey(teleportOutIndex))
		{
			_teleportedByIndex.Add(teleportOutIndex, 0);
		}
		_teleportedByIndex[teleportOutIndex]++;
	}

	private List<ICommand> GetMoveCandyCommands(int x, int y, int previosMovedCount, bool ingoreTopFilling = false)
	{
		List<ICommand> commands = new List<ICommand>();
		int endY = y;
		int endX = x;
		ICandy candy = _field.Candies.GetItem(x, y);
		List<Index2D> deletedCellIndexes = new List<Index2D>();
		bool movedDown = MoveCandyDown(ref endX, ref endY, deletedCellIndexes, 0, ingoreTopFilling);
		System.Nullable<Index2D> nextIndex = GetTeleportCandyIndex(endX, endY);
		// A candy that neither fell nor sits on a usable portal input gets no command, and the
		// MoveCandy below then has equal start and end.
		if (movedDown || nextIndex.HasValue)
		{
			commands.Add(new MoveCandyCommand(new Index2D(x, y), new Index2D(endX, endY), previosMovedCount * FieldSettings.FallCandiesDelay, deletedCellIndexes, nextIndex.HasValue));
		}
		float startDelay = 0f;
		if (nextIndex.HasValue)
		{
			// A teleported candy waits for its run slot plus one cell time per candy already sent
			// to that portal output in this walk. For example, slot 1 with two earlier teleports
			// gives FallCandiesDelay + 2 * OneCellMovingTime.
			startDelay = previosMovedCount * FieldSettings.FallCandiesDelay + GetTeleportedCount(nextIndex.Value) * FieldSettings.OneCellMovingTime;
		}
		List<Index2D> teleportedThrough = new List<Index2D>();
		while (nextIndex.HasValue)
		{
			teleportedThrough.Add(nextIndex.Value);
			endX = nextIndex.Value.x;
			endY = nextIndex.Value.y;
			ICommand teleportMoveInCommand = GetTeleportMoveInCommand(candy, ref endX, ref endY, startDelay);
			commands.Add(teleportMoveInCommand);
			IncreseTeleportedCount(nextIndex.Value);
			// The next leg starts when this one ends; its length is the straight distance from the
			// portal output to the landing cell.
			startDelay += new Vector2(nextIndex.Value.x - endX, nextIndex.Value.y - endY).magnitude * FieldSettings.OneCellMovingTime;
			System.Nullable<Index2D> teleportCandyIndex = GetTeleportCandyIndex(endX, endY);
			// Stops when the next portal output was already visited, so a closed ring of portals
			// ends instead of cycling forever.
			if (teleportCandyIndex.HasValue && teleportedThrough.Contains(teleportCandyIndex.Value))
			{
				nextIndex = null;
			}
			else
			{
				nextIndex = teleportCandyIndex;
			}
		}
		// The model moves once, from the original cell to the last landing cell, after all legs
		// are built.
		MoveCandy(new Index2D(x, y), new Index2D(endX, endY));
		return commands;
	}

	/// <summary>
	/// x and y come back by reference as the landing cell, and the last argument tells the view
	/// whether another portal follows.
	/// </summary>
	private ICommand GetTeleportMoveInCommand(ICandy candy, ref int x, ref int y, float startDelay)
	{
		int endY = y;
		int endX = x;
		List<Index2D> deletedCellIndexes = new List<Index2D>();
		MoveCandyDown(ref endX, ref endY, deletedCellIndexes);
		System.Nullable<Index2D> teleportCandyIndex = GetTeleportCandyIndex(endX, endY);
		MoveInCandyCommand result = new MoveInCandyCommand(candy, new Index2D(x, y), new Index2D(endX, endY), startDelay, deletedCellIndexes, teleportCandyIndex.HasValue);
		x = endX;
		y = endY;
		return result;
	}

	private System.Nullable<Index2D> GetTeleportCandyIndex(int x, int y)
	{
		FreeCell freeCell = _field.Cells.GetItem(x, y) as FreeCell;
		// A portal input counts only when its output is passable and free; otherwise the candy
		// stays at the input.
		if (freeCell.IsPortalIn && !CellIsImpassable(freeCell.PortalOutIndex) && CellIsFreeForCandy(freeCell.PortalOutIndex))
		{
			return freeCell.PortalOutIndex;
		}
		return null;
	}

	private List<ICommand> GetSpawnCanidesCommands(float spawnTimeout)
	{
		List<ICommand> commands = new List<ICommand>();
		int firstX = _forwardXDirection ? 0 : 8;
		int lastX = _forwardXDirection ? 8 : 0;
		for (int x = firstX; _forwardXDirection ? (x <= lastX) : (x >= lastX); x += (_forwardXDirection ? 1 : (-1)))
		{
			for (int y = 8; y >= 0; y--)
			{
				if (IsSpawnPoint(x, y))
				{
					AppendMoveInCandiesCommandsForPoint(commands, x, y, spawnTimeout);
				}
			}
		}
		return commands;
	}

	private void AppendMoveInCandiesCommandsForPoint(List<ICommand> commands, int x, int y, float spawnTimeout)
	{
		int spawnedCount;
		// Spawns until the spawn cell is no longer free. The loop ends once a candy lands on the
		// spawn cell itself, because MoveCandy then leaves it there.
		for (spawnedCount = 0; CellIsFreeForCandy(x, y); spawnedCount++)
		{
			int endY = y;
			int endX = x;
			List<Index2D> deletedCellIndexes = new List<Index2D>();
			MoveCandyDown(ref endX, ref endY, deletedCellIndexes);
			System.Nullable<CandyColors> candyColor = default(System.Nullable<CandyColors>);
			// Only the first candy reads the candy at endY + 1, next to its landing cell, and
			// passes that color to GetCandyToAllocate.
			if (spawnedCount == 0 && _field.Candies.Contains(x, endY + 1))
			{
				BaseColoredCandy baseColoredCandy = _field.Candies.GetItem(x, endY + 1) as BaseColoredCandy;
				if (baseColoredCandy != null)
				{
					candyColor = baseColoredCandy.Color;
				}
			}
			ICandy candyToAllocate = GetCandyToAllocate(candyColor);
			_levelProvider.LevelStats.OnCandyCreated(candyToAllocate);
			System.Nullable<Index2D> nextIndex = GetTeleportCandyIndex(endX, endY);
			// Each further spawn from the same point waits another 0.15 s, e.g. the third candy
			// with a 0.24 s timeout starts at 0.54 s.
			float startDelay = spawnTimeout + spawnedCount * 0.15f;
			commands.Add(new MoveInCandyCommand(candyToAllocate, new Index2D(x, y), new Index2D(endX, endY), startDelay, deletedCellIndexes, nextIndex.HasValue));
			float fallDistance = new Vector2(endX - x, endY - y).magnitude;
			List<Index2D> teleportedThrough = new List<Index2D>();
			while (nextIndex.HasValue)
			{
				teleportedThrough.Add(nextIndex.Value);
				endX = nextIndex.Value.x;
				endY = nextIndex.Value.y;
				// Portal legs start after the distance covered so far at 0.084 s per cell; a
				// 3-cell fall before the portal gives startDelay + 0.252.
				float legStartDelay = startDelay + fallDistance * 0.084f;
				ICommand teleportMoveInCommand = GetTeleportMoveInCommand(candyToAllocate, ref endX, ref endY, legStartDelay);
				fallDistance += new Vector2(nextIndex.Value.x - endX, nextIndex.Value.y - endY).magnitude;
				commands.Add(teleportMoveInCommand);
				System.Nullable<Index2D> teleportCandyIndex = GetTeleportCandyIndex(endX, endY);
				if (teleportCandyIndex.HasValue && teleportedThrough.Contains(teleportCandyIndex.Value))
				{
					nextIndex = null;
				}
				else
				{
					nextIndex = teleportCandyIndex;
				}
			}
			// The new candy is placed at the spawn point first, so MoveCandy can carry it to its
			// final cell.
			_field.Candies.SetItem(new Index2D(x, y), candyToAllocate);
			MoveCandy(new Index2D(x, y), new Index2D(endX, endY));
		}
	}

	private List<Index2D> GetStartProcessingIndexes()
	{
		List<Index2D> startIndexes = new List<Index2D>();
		int firstX = _forwardXDirection ? 0 : 8;
		int lastX = _forwardXDirection ? 8 : 0;
		for (int y = 8; y >= 0; y--)
		{
			for (int x = firstX; _forwardXDirection ? (x <= lastX) : (x >= lastX); x += (_forwardXDirection ? 1 : (-1)))
			{
				// A start index is a FreeCell that is not a portal input and has no cell, or a
				// BlockedCell, at y + 1.
				if (_field.Cells.GetItem(x, y) is FreeCell && !(_field.Cells.GetItem(x, y) as FreeCell).IsPortalIn && (!_field.Cells.Contains(x, y + 1) || _field.Cells.GetItem(x, y + 1) is BlockedCell))
				{
					startIndexes.Add(new Index2D(x, y));
				}
			}
		}
		return startIndexes;
	}
}
