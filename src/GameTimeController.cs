/// <summary>
/// On time-limited levels longer than 5, toggles a low-time mode. When view time drops to 5 or less
/// while unpaused and not ending, it plays the timer-out sound and publishes the event with true.
/// When time exceeds 5 again or the game ends, it stops the sound and publishes false, each handler
/// registering the opposite one through AddLoadAction.
/// </summary>
public class GameTimeController : AdvancedGameBehaviour
{
    private void Awake()
    {
        if (AppModel.LevelModel.Metadata.IsTimeLimitedLevel && AppModel.LevelModel.Metadata.TimeLimit > 5)
        {
            AddLoadAction(OnTimeEnding, () => AppModel.LevelModel.ViewTimeLeft <= 5 && !PauseController.Paused && !AppModel.LevelModel.GameIsEnding);
        }
    }

    private void OnTimeEnding()
    {
        GameSoundsManager.PlayTimerOutSound();
        AddLoadAction(OnTimeRestored, () => AppModel.LevelModel.ViewTimeLeft > 5 || AppModel.LevelModel.GameIsEnding);
        EventsBus.Publish(new WrongTimeModeEnabledEvent(true));
    }

    private void OnTimeRestored()
    {
        GameSoundsManager.StopTimerOutSound();
        AddLoadAction(OnTimeEnding, () => AppModel.LevelModel.ViewTimeLeft <= 5 && !PauseController.Paused && !AppModel.LevelModel.GameIsEnding);
        EventsBus.Publish(new WrongTimeModeEnabledEvent(false));
    }
}
