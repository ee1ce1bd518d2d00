/// <summary>
/// Command moving one candy out at CandyIndex with a timeout.
/// </summary>
public class MoveOutCandyCommand : ICommand
{
    public Index2D CandyIndex;
    public float Timeout;

    public MoveOutCandyCommand(Index2D candyIndex, float timeout)
    {
        CandyIndex = candyIndex;
        Timeout = timeout;
    }
}
