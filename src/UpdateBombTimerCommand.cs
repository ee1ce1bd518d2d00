/// <summary>
/// Command carrying a bomb's field index and its new timer value.
/// </summary>
public class UpdateBombTimerCommand : ICommand
{
    public Index2D BombIndex;
    public int TimerValue;

    public UpdateBombTimerCommand(Index2D bombIndex, int timerValue)
    {
        BombIndex = bombIndex;
        TimerValue = timerValue;
    }
}
