/*
 * Event carrying the initial list of level targets; the list is held by reference, not copied.
 */
using System.Collections.Generic;

public class InitTargetsEvent : IEvent
{
    public InitTargetsEvent(List<Target> targets)
    {
        Targets = targets;
    }

    public List<Target> Targets { get; private set; }
}
