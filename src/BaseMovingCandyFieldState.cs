/*
 * Moves candies across the candy field under gravity and tracks fruits that land in basket cells,
 * so they can be removed when the state ends. Subclasses use the checks to decide whether a cell
 * can hold or pass a candy. MoveCandyDown traces the path a falling candy takes, straight down
 * first and otherwise diagonally. MoveCandy and ProcessFruitInCell queue fruits that end up in a
 * basket in _fruitsToRemove. OnDestroy then clears those fruits from the field, scores them and
 * queues their removal.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseMovingCandyFieldState : BaseCandyFieldState
{
    // This list is used for cheking what kind of fruits should be really remove from the Field after
    // the all moves will be finished
    private List<Index2D> _fruitsToRemove;

    public BaseMovingCandyFieldState(ICandyField field, ILevelProvider levelProvider)
        : base(field, levelProvider)
    {
    }

    /// <summary>
    /// Each queued fruit is scored by passing it to OnFruitCollected before its slot is set to
    /// null, because the fruit is read from the field. Destroying and scoring run as one
    /// ParallelCommand.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        if (HasFruitsToRemove())
        {
            AddScoreCommand scoresCommand = new AddScoreCommand();
            _fruitsToRemove.ForEach((index) => {
                scoresCommand.Append(
                    index, _levelProvider.ActionsHub.OnFruitCollected(_field.Candies.GetItem(index) as IFruit));
                _field.Candies.SetItem(index, null);
            });

            CommandsQueue.Instance.Push(new ParallelCommand(
                new ICommand[] {
                    new DestroyItemsCommand(_fruitsToRemove, new DestroyItemsCommand.RemoveSource(DestroyItemsCommand.RemoveSources.Basket)),
                    scoresCommand
                }));
        }
    }

    protected bool HasFruitsToRemove()
    {
        return _fruitsToRemove != null && _fruitsToRemove.Count > 0;
    }

    /// <summary>
    /// Casts the cell to FreeCell without a null check, so a fruit on a cell that is not a FreeCell
    /// would throw here.
    /// </summary>
    protected bool IsFruitInBasket(Index2D index)
    {
        return
            _field.Candies.GetItem(index) is IFruit &&
            (_field.Cells.GetItem(index) as FreeCell).IsFruitsBasket;
    }

    /// <summary>
    /// Cells outside the field count as impassable, as do cells locked for actions.
    /// </summary>
    protected bool CellIsImpassable(int x, int y)
    {
        return !_field.Cells.Contains(x, y) || _field.Cells.GetItem(x, y).IsLockedForActions;
    }

    protected bool CellIsImpassable(Index2D index)
    {
        return CellIsImpassable(index.x, index.y);
    }

    protected bool IsSpawnPoint(int x, int y)
    {
        var cell = _field.Cells.GetItem(x, y);

        return
            cell is FreeCell &&
            (cell as FreeCell).IsSpawnPoint;
    }

    /// <summary>
    /// The list is created on first use. Blackberry and watermelon stats are counted when a fruit
    /// is queued, not when OnDestroy removes it.
    /// </summary>
    private void PushFruitToRemove(Index2D index)
    {
        if (_fruitsToRemove == null)
            _fruitsToRemove = new List<Index2D>();

        var fruit = _field.Candies.GetItem(index);
        if (fruit is BlackberryFruit)
            _levelProvider.LevelStats.CollectedBlackberryCount++;

        if (fruit is WatermelonFruit)
            _levelProvider.LevelStats.CollectedWatermelonsCount++;

        _fruitsToRemove.Add(index);
    }

    /// <summary>
    /// Negative y is rejected before Contains is checked.
    /// </summary>
    protected bool CandyCanBeMoved(Index2D index)
    {
        if (index.y < 0 || !_field.Cells.Contains(index))
            return false;

        var candy = _field.Candies.GetItem(index);
        var cell = _field.Cells.GetItem(index);

        return
            candy != null &&
            candy.IsMovable &&
            cell.IsAvailableForCandy &&
            !cell.IsLockedForActions;
    }

    /// <summary>
    /// Cell state is updated only when the target row is on the field (y &gt;= 0). A fruit landing
    /// in a basket is queued for removal.
    /// </summary>
    protected void MoveCandy(Index2D from, Index2D to)
    {
        var candy = _field.Candies.GetItem(from);
        _field.Candies.SetItem(from, null);
        _field.Candies.SetItem(to, candy);

        if (to.y >= 0)
            UpdateCellsStateIndex(to.x, to.y);

        if (IsFruitInBasket(to))
            PushFruitToRemove(to);
    }

    protected void ProcessFruitInCell(Index2D index)
    {
        if (IsFruitInBasket(index))
            PushFruitToRemove(index);
    }

    /// <summary>
    /// A candy can move when the cell below is free or a diagonal is free. Failing that, it can
    /// move when it stands on a portal entrance whose exit is free and the cell is unlocked.
    /// </summary>
    protected bool CanBeMoved(int x, int y)
    {
        FreeCell cell = _field.Cells.GetItem(x, y) as FreeCell;
        if (CellIsImpassable(x, y))
            return false;

        if (CellIsFreeForCandy(x, y + 1) || FindAvailableDiagonalCell(x, y, false) != null)
            return true;

        return cell != null && cell.IsPortalIn && CellIsFreeForCandy(cell.PortalOutIndex) && !cell.IsLockedForActions;
    }

    /// <summary>
    /// Recurses until the candy cannot fall further and leaves x and y at the final cell. It adds a
    /// turning point to intermediateIndexes whenever the direction changes. Example: from (3,2),
    /// with (3,3) free, y becomes 3 and nothing is added. If the only free diagonal is (4,4), (3,3)
    /// is added. If (4,5) is then free below, (4,4) is added and the path ends at (4,5) or lower.
    /// </summary>
    protected bool MoveCandyDown(ref int x, ref int y, List<Index2D> intermediateIndexes, int lastXDirection = 0, bool ingoreTopFilling = false)
    {
        if (CellIsFreeForCandy(x, y + 1))
        {
            if (lastXDirection != 0)
                intermediateIndexes.Add(new Index2D(x, y));

            y = y + 1;
            // The straight-down recursion passes the defaults, so lastXDirection resets to 0 and
            // ingoreTopFilling to false.
            MoveCandyDown(ref x, ref y, intermediateIndexes);

            return true;
        }

        Index2D? availabeDiagonalCell = FindAvailableDiagonalCell(x, y, ingoreTopFilling);
        if (availabeDiagonalCell == null)
            return false;

        int xDirection = availabeDiagonalCell.Value.x > x ? 1 : -1;
        if (xDirection != lastXDirection)
            intermediateIndexes.Add(new Index2D(x, y));

        x = availabeDiagonalCell.Value.x;
        y = availabeDiagonalCell.Value.y;
        MoveCandyDown(ref x, ref y, intermediateIndexes, xDirection);

        return true;
    }

    /// <summary>
    /// Scans upward from y to row 0. It stops with false at a cell that cannot hold a candy or is
    /// locked. It returns true at a spawn point or an existing candy, and at a portal exit whose
    /// entrance can itself be filled from above.
    /// </summary>
    protected bool CellCanBeFilledFromTop(int x, int y)
    {
        for (int j = y; j >= 0; j--)
        {
            var cell = _field.Cells.GetItem(x, j);
            if (!cell.IsAvailableForCandy || cell.IsLockedForActions)
                return false;

            if (cell is FreeCell && (cell as FreeCell).IsSpawnPoint)
                return true;

            if (_field.Candies.GetItem(x, j) != null)
                return true;

            if (cell is FreeCell &&
                (cell as FreeCell).IsPortalOut &&
                CellCanBeFilledFromTop((cell as FreeCell).PortaInIndex.x, (cell as FreeCell).PortaInIndex.y))
                return true;
        }

        return false;
    }

    /// <summary>
    /// A diagonal is usable only if it is empty and unlocked. Unless ignoreTopFilling is set, it
    /// must also not be fillable from above, so that vertical refilling is left to fill it. Columns
    /// and rows are bounded by the literal 8.
    /// </summary>
    protected Index2D? FindAvailableDiagonalCell(int x, int y, bool ignoreTopFilling = false)
    {
        Index2D leftBottomDiagonalIndex = new Index2D(x - 1, y + 1);
        Index2D rightBottomDiagonalIndex = new Index2D(x + 1, y + 1);

        bool leftDiagonalCellIsAvailable = 
            x > 0 && y < 8 &&
            _field.Candies.GetItem(leftBottomDiagonalIndex) == null &&
            !_field.Cells.GetItem(leftBottomDiagonalIndex).IsLockedForActions &&
            (ignoreTopFilling || !CellCanBeFilledFromTop(leftBottomDiagonalIndex.x, leftBottomDiagonalIndex.y));

        bool rightDiagonalCellIsAvailable =
            x < 8 && y < 8 &&
            _field.Candies.GetItem(rightBottomDiagonalIndex) == null &&
            !_field.Cells.GetItem(rightBottomDiagonalIndex).IsLockedForActions &&
            (ignoreTopFilling || !CellCanBeFilledFromTop(rightBottomDiagonalIndex.x, rightBottomDiagonalIndex.y));

        // When both sides qualify, one is picked at random with equal odds.
        if (leftDiagonalCellIsAvailable && rightDiagonalCellIsAvailable)
            return Random.value < 0.5f ? leftBottomDiagonalIndex : rightBottomDiagonalIndex;

        if (leftDiagonalCellIsAvailable)
            return leftBottomDiagonalIndex;

        if (rightDiagonalCellIsAvailable)
            return rightBottomDiagonalIndex;
        
        return null;
    }
    // Check that the candy is fruit and cell below contains blocked cell.
    protected bool IsStuckFruitCandyAtPosition(int x, int y)
    {
        if (!(_field.Candies.GetItem(x, y) is IFruit))
            return false;

        var cell = _field.Cells.GetItem(x, y) as FreeCell;

        return
            cell != null &&
            !cell.IsLockedForActions &&
            !cell.IsPortalIn &&
            !cell.IsFruitsBasket &&
            _field.Cells.Contains(x, y + 1) &&
            _field.Cells.GetItem(x, y + 1) is BaseBlockedCell;
    }

    /// <summary>
    /// Returns early when no fruits have spawned. Otherwise it scans every cell for a stuck fruit
    /// with a free diagonal, ignoring refill from above.
    /// </summary>
    protected bool FieldHasStuckFruitsAvailableForMoving()
    {
        if (_levelProvider.LevelStats.SpawnedFruitsCount <= 0)
            return false;

        for (int x = 0; x < FieldSettings.Width; ++x)
            for (int y = 0; y < FieldSettings.Height; ++y)
                if (IsStuckFruitCandyAtPosition(x, y))
                    if (FindAvailableDiagonalCell(x, y, true) != null)
                        return true;

        return false;
    }

    /// <summary>
    /// Logs the candies down column x, writing the color of each BaseColoredCandy and "0" for
    /// anything else.
    /// </summary>
    protected void DebugLogRow(int x)
    {
        string str = "row x = " + x + " : ";
        for (int j = 0; j < FieldSettings.Height; ++j)
        {
            var candy = _field.Candies.GetItem(x, j);
            str += (candy is BaseColoredCandy) ? (candy as BaseColoredCandy).Color.ToString() : "0";
            str += ",";
        }

        DebugUtils.Log(str, DebugLevel.Debug);
    }
}
