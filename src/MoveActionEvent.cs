/*
 * Event asking to move the candy at one board cell in a touch direction, with an optional callback
 * for the outcome.
 */
using System;

public class MoveActionEvent : IEvent
{
    public Index2D MovedCandyIndex;
    public InputUtils.TouchDirection Direction;
    public Action<bool> ResultCallback;

    public MoveActionEvent(Index2D movedCandyIndex, InputUtils.TouchDirection direction, Action<bool> resultCallback = null)
    {
        MovedCandyIndex = movedCandyIndex;
        Direction = direction;
        // Null when the caller wants no result.
        ResultCallback = resultCallback;
    }
}
