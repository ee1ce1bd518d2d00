/*
 * Slides candies diagonally into empty cells that nothing above can fill by falling straight down.
 * Each pass walks columns 0 through 8 and visits each column top to bottom. The column order
 * alternates between left-to-right and right-to-left from one pass to the next, through a static
 * flag shared by all instances. Every slide updates the field model at once and adds a move
 * command. If any slides were made they are pushed as one parallel command and the filling state
 * follows; otherwise the field moves on to matching.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiagonalMovingCandyFieldState : BaseMovingCandyFieldState
{
    /// <summary>
    /// Static, so the scan direction alternates across instances and not just within one; it is
    /// flipped at the end of each scan.
    /// </summary>
    private static bool _forwardXDirection = true;

    public DiagonalMovingCandyFieldState(ICandyField field, ILevelProvider levelProvider)
        : base(field, levelProvider)
    { }

    public override ICandyFieldState ProcessState()
    {
        var diagonalCommands = GetMoveDiagonalsCommands();
        if (diagonalCommands.Count > 0)
        {
            CommandsQueue.Instance.Push(new ParallelCommand(diagonalCommands));
            return new FillingCandiesState(_field, _levelProvider);
        }
        else
        {
            return new MatchingCandyFieldState(_field, _levelProvider);
        }
    }

    private List<ICommand> GetMoveDiagonalsCommands()
    {
        var commands = new List<ICommand>();
        int forwardXDirectionValue = _forwardXDirection ? 0 : 8;
        int backwordXDirectionValue = _forwardXDirection ? 8 : 0;

        for (int x = forwardXDirectionValue; _forwardXDirection ? x <= backwordXDirectionValue : x >= backwordXDirectionValue; x += _forwardXDirection ? 1 : -1)
        {
            for (int y = 0; y < FieldSettings.Height; y++)
            {
                var diagonalIndex = new Index2D(x, y);
                // Only cells with no vertical source above them get a diagonal candy, so straight
                // falling keeps priority.
                if (CellIsFreeForCandy(x, y) && (!CellCanBeFilledFromTop(x, y)))
                {
                    Index2D? diagonalMovingCandyIndex = FindAvailableDiagonalCandy(x, y);
                    if (diagonalMovingCandyIndex != null)
                    {
                        // The offset is one row down and one column toward the target, e.g. a
                        // candy at (3,2) moving into (4,3) gets (1,1).
                        commands.Add(new MoveItemsCommand(diagonalMovingCandyIndex.Value, 1, 1, new Index2D(x - diagonalMovingCandyIndex.Value.x, 1)));
                        // Updating the model now empties the source cell for the rest of the scan,
                        // so the same candy cannot be picked for a second target.
                        MoveCandy(diagonalMovingCandyIndex.Value, diagonalIndex);
                    }
                }
            }
        }

        _forwardXDirection = !_forwardXDirection;
        return commands;
    }

    private Index2D? FindAvailableDiagonalCandy(int x, int y)
    {
        // A neighbour qualifies only if it holds a movable candy, its cell is not locked, and the
        // cell has not been changed during the current processing step; when both neighbours
        // qualify, one is picked at random.
        bool canMoveFromLeftTop = x > 0 && y > 0
            && _field.Candies[x - 1, y - 1] != null
            && _field.Candies[x - 1, y - 1].IsMovable
            && !_field.Cells[x - 1, y - 1].IsLockedForActions
            && _field.Cells[x - 1, y - 1].ChangeStateIndex < _field.CurrentProcessingStateIndex;
        bool canMoveFromRightTop = x < 8 && y > 0
            && _field.Candies[x + 1, y - 1] != null
            && _field.Candies[x + 1, y - 1].IsMovable
            && !_field.Cells[x + 1, y - 1].IsLockedForActions
            && _field.Cells[x + 1, y - 1].ChangeStateIndex < _field.CurrentProcessingStateIndex;
        if (canMoveFromLeftTop && canMoveFromRightTop)
        {
            return Random.value < 0.5f ? new Index2D(x - 1, y - 1) : new Index2D(x + 1, y - 1);
        }
        else if (canMoveFromLeftTop)
        {
            return new Index2D(x - 1, y - 1);
        }
        else if (canMoveFromRightTop)
        {
            return new Index2D(x + 1, y - 1);
        }
        else
        {
            return null;
        }
    }

    private bool CellCanBeFilledFromTop(int x, int y)
    {
        // Walks upward from the cell above. A blocked or locked cell stops the search with false,
        // while a spawn point or a candy means straight falling will fill the cell. Reaching the
        // top row, or starting at y 0, gives false.
        for (int trackingY = y - 1; trackingY >= 0; trackingY--)
        {
            var cell = _field.Cells[x, trackingY];
            if (!cell.IsAvailableForCandy || cell.IsLockedForActions)
            {
                return false;
            }
            if (cell is FreeCell && (cell as FreeCell).IsSpawnPoint)
            {
                return true;
            }
            if (_field.Candies[x, trackingY] != null)
            {
                return true;
            }
        }
        return false;
    }
}
