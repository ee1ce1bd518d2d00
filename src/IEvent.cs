/// <summary>
/// Anything published through EventsBus; handlers cast to the concrete event.
/// </summary>
public interface IEvent
{
}
