/*
 * Event reporting a change to one target type's count; the delta defaults to -1.
 */
using System.Runtime.CompilerServices;

public class UpdateTargetsEvent : IEvent
{
    public TargetType Type { get; private set; }
    public int Delta = -1;
    public UpdateTargetsEvent(TargetType type, int delta = -1)
    {
        Type = type;
        Delta = delta;
    }
}
