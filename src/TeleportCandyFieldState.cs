/*
 * Moves candies that sit on portal entry cells to the linked exit cells and queues the animations,
 * then picks the next field state. For each portal entry, a run of movable candies is counted
 * upward from the entry. Candies are moved one by one while the exit cell is free, and the field
 * is updated after each candy. A move-out and a move-in command are then queued per portal.
 */
using System.Collections.Generic;

public class TeleportCandyFieldState : BaseMovingCandyFieldState
{
    public TeleportCandyFieldState(ICandyField field, ILevelProvider levelProvider)
        : base(field, levelProvider)
    {
    }

    #region Implementation of IFieldState

    public override ICandyFieldState ProcessState()
    {
        List<ICommand> teleportCandiesCommands = GetTeleportCandiesCommandsList();
        // The parallel command is pushed even when the list is empty.
        CommandsQueue.Instance.Push(new ParallelCommand(teleportCandiesCommands));
        // Any teleport means new gaps, so filling runs next. Otherwise the field goes straight to
        // matching.
        if (teleportCandiesCommands.Count > 0)
            return new FillingCandiesState(_field, _levelProvider);
        return new MatchingCandyFieldState(_field, _levelProvider, null);
    }

    #endregion

    private List<ICommand> GetTeleportCandiesCommandsList()
    {
        List<ICommand> moveCandiesCommands = new List<ICommand>();
        foreach (Index2D index in _field.PortalEnters())
        {
            ProcessPortal(moveCandiesCommands, index);
        }
        return moveCandiesCommands;
    }

    private void ProcessPortal(List<ICommand> commands, Index2D portalInIndex)
    {
        ICandy teleportingCandy = _field.Candies.GetItem(portalInIndex);
        if (teleportingCandy == null)
            return;
        FreeCell portalInCell = _field.Cells.GetItem(portalInIndex) as FreeCell;
        Index2D portalOut = portalInCell.PortalOutIndex;
        int candiesSize = AvailableCandiesBeforePoint(portalInIndex);

        if (candiesSize <= 0)
            return;

        List<ICandy> candies = new List<ICandy>();
        int i = 0;
        ParallelCommand parallelInMove = new ParallelCommand();

        // Move in
        while (i < candiesSize && CellIsFreeForCandy(portalOut.x, portalOut.y))
        {
            // The i-th candy counted from the entry toward lower y.
            Index2D currIndex = new Index2D(portalInIndex.x, portalInIndex.y - i);
            candies.Add(_field.Candies.GetItem(currIndex));

            // Calculate movement
            int y = portalOut.x;
            // The exit's x goes in y and its y in x. They are passed by ref, so the destination is
            // whatever MoveCandyDown leaves in them.
            int x = portalOut.y;

            List<Index2D> exitPipe = new List<Index2D>();
            MoveCandyDown(ref y, ref x, exitPipe, 0, false);

            ICandy candyToMove = _field.Candies.GetItem(currIndex);
            // Delay staggers the candies: 0, 0.084, 0.168 seconds for i = 0, 1, 2.
            parallelInMove.Append(new MoveInCandyCommand(candyToMove, portalOut, new Index2D(y, x), i * 0.084f, exitPipe, false));

            // This updates the field before the next check that the exit cell is free.
            MoveCandy(currIndex, new Index2D(y, x));
            i++;
        }

        if (i <= 0)
            return;

        // This covers the i moved cells, ending at the entry. With an entry at y=5 and i=2, it
        // starts at y=4.
        MoveOutCandiesCommand parallelOutMove = new MoveOutCandiesCommand(new Index2D(portalInIndex.x, portalInIndex.y - i + 1), i, portalInIndex, 0f);

        commands.Add(parallelOutMove);
        commands.Add(parallelInMove);
    }

    private int AvailableCandiesBeforePoint(Index2D index)
    {
        int i;
        for (i = index.y; CandyCanBeMoved(new Index2D(index.x, i)) && _field.Cells.GetItem(index.x, i).ChangeStateIndex != _field.CurrentProcessingStateIndex; i--)
        {
        }

        // Counts movable cells not yet changed in this pass. With index.y=5 and cells 5 and 4
        // passing, the loop stops at i=3 and returns 2.
        return index.y - i;
    }
}
