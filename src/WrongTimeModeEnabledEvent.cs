/// <summary>
/// Event carrying whether wrong-time mode is enabled.
/// </summary>
public class WrongTimeModeEnabledEvent: IEvent
{
    public bool IsEnabled;

    public WrongTimeModeEnabledEvent(bool isEnabled)
    {
        IsEnabled = isEnabled;
    }
}
