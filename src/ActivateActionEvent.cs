/*
 * Event carrying a board cell to activate and a callback that receives whether the activation
 * succeeded.
 */
using System;

public class ActivateActionEvent : IEvent
{
    public Index2D ActivateCandyIndex;
    public Action<bool> ResultCallback;

    public ActivateActionEvent(Index2D activateCandyIndex, Action<bool> resultCallback)
    {
        ActivateCandyIndex = activateCandyIndex;
        ResultCallback = resultCallback;
    }
}
