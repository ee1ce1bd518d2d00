/// <summary>
/// Event carrying one boolean status about the last target.
/// </summary>
public class LastTargetEvent : IEvent
{
    public readonly bool Status;

    public LastTargetEvent(bool status)
    {
        Status = status;
    }
}
