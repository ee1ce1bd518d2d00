/// <summary>
/// Event telling listeners whether the game timer is paused.
/// </summary>
public class PauseGameTimerEvent : IEvent
{
    public bool IsPaused;

    public PauseGameTimerEvent(bool isPaused)
    {
        IsPaused = isPaused;
    }
}
