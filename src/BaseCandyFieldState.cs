/*
 * Shared base for the steps of a candy-field state machine: each step's ProcessState returns the
 * next step, and the default returns itself. Every constructed state increments the field's
 * CurrentProcessingStateIndex, and helpers stamp changed cells with that value. Commands made
 * during a state can be held on a priority-tagged deferred list. OnDestroy pushes them to the
 * global CommandsQueue, followed by one time change summed from bonus-time candies. Removal
 * helpers update level statistics and return index/cell pairs, which the scoring helpers turn into
 * positive scores through ActionsHub. All filler spawns in one state merge into a single deferred
 * SpawnFillerCellsCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Random = System.Random;

public abstract class BaseCandyFieldState : ICandyFieldState
{
    protected readonly ICandyField _field;
    protected readonly ILevelProvider _levelProvider;

    /// <summary>
    /// Seconds earned from removed bonus-time candies during this state. OnDestroy sends them as
    /// one ChangeTimeCommand, so removing two such candies gives one ChangeTimeCommand(10).
    /// </summary>
    private float _timeToAdd;

    /// <summary>
    /// Commands paired with a priority. The list stays null until the first PushDeferredCommand and
    /// is set back to null once sent.
    /// </summary>
    private List<KeyValuePair<ICommand, int>> _deferredCommands;

    protected BaseCandyFieldState(ICandyField field, ILevelProvider levelProvider)
    {
        _field = field;
        _levelProvider = levelProvider;
        // Each new state gets the next number, and the UpdateCellsStateIndex helpers copy it into
        // ChangeStateIndex, which records the state in which a cell last changed.
        field.CurrentProcessingStateIndex++;
        DebugUtils.Log("Set controller state # " + field.CurrentProcessingStateIndex + " to " + GetType().Name, DebugLevel.Debug);
    }

    public virtual ICandyFieldState ProcessState()
    {
        return this;
    }

    public virtual void OnDestroy()
    {
        // Deferred commands are pushed first, so the time change lands after them in the queue.
        SendDeferredCommands();

        if (_timeToAdd > 0)
        {
            CommandsQueue.Instance.Push(new ChangeTimeCommand(_timeToAdd));
        }
    }

    protected void SendDeferredCommands()
    {
        if (_deferredCommands == null)
        {
            return;
        }

        if (_deferredCommands.Count > 1)
        {
            // Sorted by ascending priority, so priorities 2, 0, 1 are pushed in the order 0, 1, 2.
            _deferredCommands.Sort((pair1, pair2) => pair1.Value.CompareTo(pair2.Value));
        }

        foreach (var commandPair in _deferredCommands)
        {
            CommandsQueue.Instance.Push(commandPair.Key);
        }

        // A second call sends nothing, and a later PushDeferredCommand starts a fresh list.
        _deferredCommands = null;
    }

    protected void PushDeferredCommand(ICommand command, int priority = 0)
    {
        if (_deferredCommands == null)
        {
            _deferredCommands = new List<KeyValuePair<ICommand, int>>();
        }

        _deferredCommands.Add(new KeyValuePair<ICommand, int>(command, priority));
    }

    protected void Loose()
    {
        // Marks the game lost and queues an EndGameCommand carrying the level stats and 0.
        _levelProvider.LevelStats.LastChanceUsed = true;
        _levelProvider.LevelStats.LastChanceUsedTimes = Int32.MaxValue;
        _levelProvider.LevelStats.GameStatus = GameState.Loose;
        CommandsQueue.Instance.Push(new EndGameCommand(_levelProvider.LevelStats, 0));
    }

    public void RemoveCandy(Index2D index)
    {
        RemoveCandy(index.x, index.y);
    }

    public void RemoveCandy(int x, int y)
    {
        // Time bonuses count only when the level metadata enables them and the game is still
        // Playing. Each bonus-time OrdynaryCandy adds 5 seconds to the model right away and to
        // _timeToAdd for the command sent in OnDestroy.
        if (AppModel.LevelModel.Metadata.TimeBonusAvailable && _levelProvider.LevelStats.GameStatus == GameState.Playing)
        {
            var candy = _field.Candies.GetItem(x, y) as OrdynaryCandy;
            if (candy != null && candy.WithBonusTime)
            {
                AppModel.LevelModel.TimeBonusesCountAtScene--;
                AppModel.LevelModel.ControllerTimeLeft += 5;
                _timeToAdd += 5;
            }
        }

        var removedCandy = _field.Candies.GetItem(x, y);

        if (removedCandy != null)
        {
            if (removedCandy is FillerWellCandy)
            {
                SpawnFillerCellsFromFillerWell(new Index2D(x, y));
            }
            else if (removedCandy is ClamberCandy)
            {
                // Walks column x from row 8 down to row y+1, the rows after the candy, and strips
                // ClamberLockCell children. The Contains check skips rows that have no cell.
                for (int i = 8; i > y; i--)
                {
                    if (_field.Cells.Contains(x, i))
                    {
                        var cell = _field.Cells.GetItem(x, i);
                        if (cell != null)
                        {
                            cell.DestroyChild(typeof (ClamberLockCell));
                        }
                    }
                }
            }

            // Stats see the candy before its slot is cleared.
            _levelProvider.LevelStats.OnCandyRemoved(removedCandy);
        }

        // Runs even when the slot was already empty.
        _field.Candies.SetItem(x, y, null);
    }

    protected bool CellIsFreeForCandy(int x, int y)
    {
        // The && chain short-circuits, so the candy and cell lookups run only for in-range
        // coordinates.
        return
            ((y >= 0 && y < FieldSettings.Height)
                && (x >= 0 && x < FieldSettings.Width)
                && (_field.Candies.GetItem(x, y) == null)
                && _field.Cells.GetItem(x, y).IsAvailableForCandy);
    }

    protected bool CellIsFreeForCandy(Index2D index)
    {
        return CellIsFreeForCandy(index.x, index.y);
    }

    protected ICandyFieldState GetActualEndState()
    {
        // Any activated special candy sends the machine to the activation state. Otherwise it
        // moves on to special-cell processing.
        if (_field.ActivatedSpecialCandies.Count > 0)
        {
            return new SpecialCandiesActivationState(_field, _levelProvider);
        }

        return new ProcessSpecialCellsCandyFieldState(_field, _levelProvider);
    }

    protected void UpdateCellsStateIndexes(params Index2D[] cellIndexes)
    {
        foreach (var cellIndex in cellIndexes)
        {
            _field.Cells.GetItem(cellIndex).ChangeStateIndex = _field.CurrentProcessingStateIndex;
        }
    }

    protected void UpdateCellsStateIndex(int x, int y)
    {
        _field.Cells.GetItem(x, y).ChangeStateIndex = _field.CurrentProcessingStateIndex;
    }

    private void AppendLevelStateClearedCells(ICell cell)
    {
        // Types are compared exactly, so a subclass of JellyCell or IceCell is not counted. Locks
        // and gums count only when the removed part is the root.
        var type = cell.GetType();

        if (type == typeof (JellyCell))
        {
            _levelProvider.LevelStats.ClearedJelly += 1;
        }

        if (type == typeof (StarJellyCell))
        {
            _levelProvider.LevelStats.ClearedJellyStars += 1;
        }

        if (type == typeof (LockedCell) && (cell as LockedCell).IsRoot)
        {
            _levelProvider.LevelStats.ClearedLocks += 1;
        }

        if (type == typeof (IceCell))
        {
            _levelProvider.LevelStats.ClearedIce += 1;
        }

        if (type == typeof (GumCell) && (cell as GumCell).IsRoot)
        {
            _levelProvider.LevelStats.ClearedGums += 1;
        }

        if (type == typeof (PopcornCell))
        {
            // A removed popcorn lowers the on-field count and turns off SpawnPopcornAwailable.
            AppModel.LevelModel.PopcornsOnFieldCount--;
            _levelProvider.LevelStats.SpawnPopcornAwailable = false;
        }
    }

    public List<KeyValuePair<Index2D, int>> GetScoresForRemovedCells(List<KeyValuePair<Index2D, ICell>> removedCells)
    {
        var cellsScores = new List<KeyValuePair<Index2D, int>>();
        foreach (var cellPair in removedCells)
        {
            var score = _levelProvider.ActionsHub.OnCellRemoved(cellPair.Value);
            // Only positive scores are kept, so cells scoring zero produce no entry.
            if (score > 0)
            {
                cellsScores.Add(new KeyValuePair<Index2D, int>(cellPair.Key, score));
            }
        }

        return cellsScores;
    }

    public List<KeyValuePair<Index2D, int>> GetScoresForRemovedCandies(List<Index2D> removedCandiesIndexes, float scoreFactorForRegular = 1.0f, bool ignoreSpecials = false)
    {
        var cellsScores = new List<KeyValuePair<Index2D, int>>();
        foreach (var candyIndex in removedCandiesIndexes)
        {
            // Reads the candy still on the field, so this must run before RemoveCandy clears the
            // slot. Empty slots give nothing.
            var candy = _field.Candies.GetItem(candyIndex);
            if (candy != null)
            {
                // With ignoreSpecials, ISpecialCandy instances are skipped entirely and get no
                // score here.
                if (ignoreSpecials && candy is ISpecialCandy)
                {
                    continue;
                }

                var score = _levelProvider.ActionsHub.OnCandyRemoved(candy, scoreFactorForRegular);

                if (score > 0)
                {
                    cellsScores.Add(new KeyValuePair<Index2D, int>(candyIndex, score));
                }
            }
        }

        return cellsScores;
    }

    public List<KeyValuePair<Index2D, int>> GetScoresFromMatch(ICombinationInfo match)
    {
        // Specials inside a match are excluded, and regular candies are scaled by the match's
        // score factor from ActionsHub.
        return GetScoresForRemovedCandies(match.MatchIndexes, _levelProvider.ActionsHub.GetCandiesMatchedScoreFactor(match), true);
    }

    protected ICandy GetCandyToAllocate(CandyColors? decreseColorWeight = null)
    {
        // The first rule that applies wins: fruit, then bow, bomb, filler well and uncolored
        // candy, with an ordinary candy as the fallback. decreseColorWeight is passed to the
        // colour policy only for bomb, filler well and ordinary candies.
        if (FruitAllocationHelper.NeedToAllocateFruit(_levelProvider.LevelStats, AppModel.LevelModel.Metadata))
        {
            return FruitAllocationHelper.GetFruitToAllocate(_levelProvider.LevelStats, AppModel.LevelModel.Metadata);
        }

        if (CandyAllocationHelper.NeedToAllocateBow(_levelProvider.LevelStats, AppModel.LevelModel.Metadata))
        {
            return CandyAllocationHelper.AllocateBow(_levelProvider.LevelStats);
        }

        if (CandyAllocationHelper.NeedToAllocateBomb(_levelProvider.LevelStats, AppModel.LevelModel.Metadata))
        {
            return CandyAllocationHelper.AllocateBomb(_levelProvider.LevelStats, AppModel.LevelModel.Metadata, CandyColorHelper.GetRandomColorWithPolicy(decreseColorWeight));
        }

        if (CandyAllocationHelper.NeedToAllocateFillerWell(_levelProvider.LevelStats, AppModel.LevelModel.Metadata))
        {
            return CandyAllocationHelper.AllocateFillerWell(_levelProvider.LevelStats, AppModel.LevelModel.Metadata, CandyColorHelper.GetRandomColorWithPolicy(decreseColorWeight));
        }

        if (CandyColorHelper.SpawnUncoloredCandy())
        {
            return CandyAllocationHelper.AllocateUncoloredCandy(_levelProvider.LevelStats);
        }

        var allocateBonusTime = BonusTimeHelper.SpawnOrdinaryWithTime(_levelProvider.LevelStats);

        if (allocateBonusTime)
        {
            // BonusTimeSpawned counts only ordinary candies created with bonus time.
            _levelProvider.LevelStats.BonusTimeSpawned++;
        }

        return new OrdynaryCandy(CandyColorHelper.GetRandomColorWithPolicy(decreseColorWeight), allocateBonusTime);
    }

    public List<KeyValuePair<Index2D, ICell>> RemoveCellsInIndexes(IEnumerable<Index2D> indexes)
    {
        var removedCells = new List<KeyValuePair<Index2D, ICell>>();

        foreach (var removeIndex in indexes)
        {
            // Removes only the top child layer at each index. Indexes with nothing to remove are
            // left out of the result.
            var cell = _field.Cells.GetItem(removeIndex).DestroyLastChild();
            if (cell != null)
            {
                removedCells.Add(new KeyValuePair<Index2D, ICell>(removeIndex, cell));
                AppendLevelStateClearedCells(cell);
            }
        }

        return removedCells;
    }

    protected HashSet<Index2D> GetAroundIndexes(IEnumerable<Index2D> indexes, bool withDiagonal = false)
    {
        var aroundIndexes = new HashSet<Index2D>();

        // Materialized once so the input is enumerated a single time and can be searched by
        // Contains. Neighbours that are themselves inputs are excluded, and the HashSet merges
        // shared neighbours. For example, {(0,0),(1,0)} gives (0,1), (1,1) and, when the width is
        // over 2, (2,0).
        var indexesList = indexes.ToArray();
        foreach (var index in indexesList)
        {
            var left = new Index2D(index.x - 1, index.y);
            var right = new Index2D(index.x + 1, index.y);
            var top = new Index2D(index.x, index.y - 1);
            var bottom = new Index2D(index.x, index.y + 1);

            if (left.x >= 0 && !indexesList.Contains(left))
            {
                aroundIndexes.Add(left);
            }

            if (right.x < FieldSettings.Width && !indexesList.Contains(right))
            {
                aroundIndexes.Add(right);
            }

            if (top.y >= 0 && !indexesList.Contains(top))
            {
                aroundIndexes.Add(top);
            }

            if (bottom.y < FieldSettings.Height && !indexesList.Contains(bottom))
            {
                aroundIndexes.Add(bottom);
            }
        }

        return aroundIndexes;
    }

    protected List<Index2D> GetAroundIndexes(Index2D index, bool withDiagonal = false)
    {
        // No bounds check is made here, so (0,0) yields (-1,0) and (0,-1). Callers must filter
        // indexes, as SpawnFillers does with Contains.
        var aroundIndexes = new List<Index2D>
        {
            new Index2D(index.x - 1, index.y),
            new Index2D(index.x + 1, index.y),
            new Index2D(index.x, index.y - 1),
            new Index2D(index.x, index.y + 1)
        };

        if (withDiagonal)
        {
            aroundIndexes.AddRange(new[]
            {
                new Index2D(index.x - 1, index.y - 1),
                new Index2D(index.x + 1, index.y - 1),
                new Index2D(index.x + 1, index.y + 1),
                new Index2D(index.x - 1, index.y + 1)
            });
        }

        return aroundIndexes;
    }

    protected List<KeyValuePair<Index2D, ICell>> RemoveCellsArround(IEnumerable<Index2D> indexes)
    {
        var removedCells = new List<KeyValuePair<Index2D, ICell>>();

        foreach (var checkIndex in indexes)
        {
            var cell = _field.Cells.GetItem(checkIndex);

            // Only cells flagged DestroyFromAroundMatches lose their top layer. GetItem is called
            // without a bounds check, so the indexes must lie on the field, such as those from the
            // set overload of GetAroundIndexes.
            if (cell.DestroyFromAroundMatches)
            {
                var removedCell = cell.DestroyLastChild();
                if (removedCell != null)
                {
                    removedCells.Add(new KeyValuePair<Index2D, ICell>(checkIndex, removedCell));
                    AppendLevelStateClearedCells(removedCell);
                }
            }
        }

        return removedCells;
    }

    protected SwitchCandiesCommand SwitchCandies(Index2D first, Index2D second, bool fromUserAction = true)
    {
        // The model swap happens immediately. The returned command only describes it and must be
        // queued by the caller.
        var temp = _field.Candies.GetItem(first);
        _field.Candies.SetItem(first, _field.Candies.GetItem(second));
        _field.Candies.SetItem(second, temp);

        UpdateCellsStateIndexes(first, second);

        return new SwitchCandiesCommand(first, second, fromUserAction);
    }

    protected List<Index2D> GetBowsArround(IEnumerable<Index2D> indexes)
    {
        var bows = new List<Index2D>();

        foreach (var checkIndex in indexes)
        {
            if (_field.Candies.GetItem(checkIndex) is BowCandy)
            {
                bows.Add(checkIndex);
            }
        }

        return bows;
    }

    protected List<KeyValuePair<Index2D, ICandy>> UpgradeUncoloredCandiesArround(IEnumerable<Index2D> indexes, CandyColors color)
    {
        var upgraded = new List<KeyValuePair<Index2D, ICandy>>();

        foreach (var checkIndex in indexes)
        {
            // Each UncoloredCandy is replaced by a new UncoloredCandyUpgraded of the given colour,
            // and the new candies are returned with their indexes.
            if (_field.Candies.GetItem(checkIndex) is UncoloredCandy)
            {
                var candy = new UncoloredCandyUpgraded(color);
                _field.Candies.SetItem(checkIndex, candy);
                upgraded.Add(new KeyValuePair<Index2D, ICandy>(checkIndex, candy));
            }
        }

        return upgraded;
    }

    protected bool CellsContainsFillers(IEnumerable<Index2D> checkIndexes)
    {
        foreach (var index in checkIndexes)
        {
            var filler = _field.Cells.GetItem(index).FindChild(typeof (FillerCell)) as FillerCell;
            if (filler != null)
            {
                return true;
            }
        }

        return false;
    }

    protected int GetFillerTypeIndexFromCells(IEnumerable<Index2D> checkIndexes)
    {
        // The counters are indexed by FillerTypeIndex. The selection loop starts at 1, so slot 0
        // never wins, and -1 is returned when no filler of types 1 to 3 is present.
        var counters = new int[4];

        foreach (var index in checkIndexes)
        {
            var filler = _field.Cells.GetItem(index).FindChild(typeof (FillerCell)) as FillerCell;
            if (filler != null)
            {
                counters[filler.FillerTypeIndex]++;
            }
        }

        var max = 0;
        var selectedIndex = -1;

        for (int i = 1; i < counters.Length; i++)
        {
            // For a tie, the type whose target is less done wins. For counts [0,2,2,0], i=1
            // selects 1 with max 2, and at i=2 type 1 stays selected if its target is at 0.3 and
            // type 2's is at 0.6.
            if (counters[i] > max)
            {
                max = counters[i];
                selectedIndex = i;
            }
            else if (counters[i] == max && max > 0)
            {
                // Filler type i maps to target Filler + i - 1. For example, type 2 maps to Filler2.
                var currentPercent = _levelProvider.GameStateController.TargetDonePercent(TargetType.Filler + selectedIndex - 1);
                var checkIfPercent = _levelProvider.GameStateController.TargetDonePercent(TargetType.Filler + i - 1);
                // Percents within 0.00001 of each other count as equal, and then a coin flip
                // decides.
                if (Math.Abs(currentPercent - checkIfPercent) > 0.00001f)
                {
                    selectedIndex = currentPercent < checkIfPercent ? selectedIndex : i;
                }
                else
                {
                    selectedIndex = UnityEngine.Random.value < .5f ? selectedIndex : i;
                }
            }
        }

        return selectedIndex;
    }

    public List<KeyValuePair<Index2D, ICell>> SpawnFillers(IEnumerable<Index2D> checkIndexes, int fillerTypeIndex = 1)
    {
        var spawneds = new List<KeyValuePair<Index2D, ICell>>();

        foreach (var index in checkIndexes)
        {
            // Skips indexes off the field, cells locked for actions and cells that already hold a
            // filler. The default type is 1.
            if (_field.Cells.Contains(index))
            {
                var cell = _field.Cells.GetItem(index);

                if (!cell.IsLockedForActions && cell.FindChild(typeof (FillerCell)) == null)
                {
                    var filler = new FillerCell(fillerTypeIndex);
                    cell.AddChild(filler);
                    spawneds.Add(new KeyValuePair<Index2D, ICell>(index, filler));
                }
            }
        }

        return spawneds;
    }

    public List<KeyValuePair<Index2D, ICell>> SpawnFillers(IEnumerable<KeyValuePair<Index2D, int>> spawnIndexesWithType)
    {
        var spawneds = new List<KeyValuePair<Index2D, ICell>>();

        foreach (var spawnIndexWithType in spawnIndexesWithType)
        {
            if (_field.Cells.Contains(spawnIndexWithType.Key))
            {
                var cell = _field.Cells.GetItem(spawnIndexWithType.Key);

                if (!cell.IsLockedForActions && cell.FindChild(typeof (FillerCell)) == null)
                {
                    var filler = new FillerCell(spawnIndexWithType.Value);
                    cell.AddChild(filler);
                    spawneds.Add(new KeyValuePair<Index2D, ICell>(spawnIndexWithType.Key, filler));
                }
            }
        }

        return spawneds;
    }

    protected void SpawnFillerCellsFromFillerWell(Index2D wellIndex)
    {
        if (_levelProvider.LevelStats.FillerWellsCountAtScene < 0)
        {
            return;
        }

        // Covers the 3x3 block around the well, the well itself included.
        var checkIndexes = GetAroundIndexes(wellIndex, true);
        checkIndexes.Add(wellIndex);

        var fillersForSpawn = SpawnFillers(checkIndexes);

        PushSpawnFillersCommandAndAddScores(fillersForSpawn);
    }

    protected void SpawnFillerCellsInMathedCells(List<Index2D> matchedCells, Index2D? sourceCell = null)
    {
        // With sourceCell given, the type comes from that one cell. Otherwise it is the most
        // common type among the matched cells. A result of -1 or 0 means nothing is spawned.
        var fillerTypeIndex = GetFillerTypeIndexFromCells(sourceCell != null ? new List<Index2D> { sourceCell.Value } : matchedCells);
        if (fillerTypeIndex <= 0)
        {
            return;
        }

        var fillersForSpawn = SpawnFillers(matchedCells, fillerTypeIndex);

        PushSpawnFillersCommandAndAddScores(fillersForSpawn);
    }

    public void PushSpawnFillersCommandAndAddScores(List<KeyValuePair<Index2D, ICell>> fillersForSpawn)
    {
        if (fillersForSpawn.Count <= 0)
        {
            return;
        }

        var scoresForCells = new List<KeyValuePair<Index2D, int>>();
        // Each spawned filler gets a score entry from ActionsHub, including a zero score, unlike
        // the removal scoring helpers.
        fillersForSpawn.ForEach(pair => scoresForCells.Add(new KeyValuePair<Index2D, int>(pair.Key, _levelProvider.ActionsHub.OnCellSpawned(pair.Value))));

        foreach (var pair in fillersForSpawn)
        {
            var filler = pair.Value as FillerCell;
            // Only types 1, 2 and 3 update a field counter.
            switch (filler.FillerTypeIndex)
            {
                case 1:
                    AppModel.LevelModel.FillersOnFieldCount++;
                    break;
                case 2:
                    AppModel.LevelModel.Fillers2OnFieldCount++;
                    break;
                case 3:
                    AppModel.LevelModel.Fillers3OnFieldCount++;
                    break;
            }
        }

        SpawnFillerCellsCommand command;
        // Merges into the deferred SpawnFillerCellsCommand already queued in this state, so the
        // state sends one spawn command. A new command is deferred with priority 0.
        if (_deferredCommands != null && _deferredCommands.Exists(pair => pair.Key is SpawnFillerCellsCommand))
        {
            command = _deferredCommands.Find(pair => pair.Key is SpawnFillerCellsCommand).Key as SpawnFillerCellsCommand;
            command.Append(fillersForSpawn);
        }
        else
        {
            command = new SpawnFillerCellsCommand(fillersForSpawn);
            PushDeferredCommand(command);
        }

        // Scores are appended in both branches.
        command.AppendScoresForCells(scoresForCells);
    }

    protected bool CandyCanBeActivated(Index2D index)
    {
        if (!_field.Cells.Contains(index))
        {
            return false;
        }

        var cell = _field.Cells.GetItem(index);
        var candy = _field.Candies.GetItem(index);

        // True only for a destroyable special candy in an on-field cell that is not locked for
        // actions.
        return candy is ISpecialCandy && candy.IsDestoyable && !cell.IsLockedForActions;
    }
}
