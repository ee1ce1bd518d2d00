/*
 * Booster that destroys whatever sits at one field index. CanBeActivated allows it when the cell
 * is destructable, or when a destroyable candy is present and the cell does not disable it. Apply
 * removes and scores the cell, handles the candy in one of three ways and sets the next state
 * through the ref parameter. It then queues a booster command followed by a parallel command
 * holding the destruction.
 */
using System.Collections.Generic;

public class RemoveCandyBooster
{
    public static bool CanBeActivated(ICandyField field, Index2D targetIndex)
    {
        var cell = field.Cells.GetItem(targetIndex);
        var candy = field.Candies.GetItem(targetIndex);

        // && binds tighter than ||, so a destructable cell is enough on its own.
        return cell.IsDestructable || candy != null && candy.IsDestoyable && !cell.CandyIsDisabled;
    }

    public static bool Apply(ICandyField field, Index2D targetIndex, BaseCandyFieldState fieldState, ILevelProvider levelProvider, ref ICandyFieldState nextState)
    {
        if (!CanBeActivated(field, targetIndex))
            return false;

        var candyToDestroy = field.Candies.GetItem(targetIndex);
        // The lock flag is read before RemoveCellsInIndexes runs, so it holds the cell's earlier
        // state.
        var cellLockedCandy = field.Cells.GetItem(targetIndex).IsLockedForActions;

        var removedCellsWithIndexes = fieldState.RemoveCellsInIndexes(new[] { targetIndex });
        var scoresForRemovedCells = fieldState.GetScoresForRemovedCells(removedCellsWithIndexes);
        var destroyCommand = new DestroyItemsCommand(removedCellsWithIndexes).AppendScoresForCells(scoresForRemovedCells);
        var parallelCommand = new ParallelCommand();

        // Locked, empty or indestructible candy: only the cell is destroyed, then filling follows.
        if (cellLockedCandy || candyToDestroy == null || !candyToDestroy.IsDestoyable)
        {
            parallelCommand.Append(destroyCommand);
            nextState = new FillingCandiesState(field, levelProvider);
        }
        else if (candyToDestroy is ISpecialCandy)
        {
            // Special candies are activated instead of removed, with isUserAction true.
            field.ActivateCandyAtIndex(targetIndex, true);
            parallelCommand.Append(new ActivateSpecialCandiesCommand(new List<Index2D>(){targetIndex}));
            parallelCommand.Append(destroyCommand);
            nextState = new SpecialCandiesActivationState(field, levelProvider);
        }
        else
        {
            // The candy is scored before RemoveCandy clears its index.
            destroyCommand.AppendScoresForCandy(targetIndex, levelProvider.ActionsHub.OnCandyRemoved(field.Candies.GetItem(targetIndex), 1.0f));
            fieldState.RemoveCandy(targetIndex);
            parallelCommand.Append(destroyCommand.AppendCandies(targetIndex));
            nextState = new FillingCandiesState(field, levelProvider);
        }

        CommandsQueue.Instance.Push(new RemoveCandyBoosterCommand(targetIndex));
        CommandsQueue.Instance.Push(parallelCommand);
        return true;
    }
}
