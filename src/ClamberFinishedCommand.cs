/// <summary>
/// Reports a finished clamber at a board index, along with the moves left.
/// </summary>
public class ClamberFinishedCommand : ICommand
{
    public readonly Index2D ClamberIndex;
    public readonly int LeftMoves;

    public ClamberFinishedCommand(Index2D clamberIndex, int leftMoves)
    {
        ClamberIndex = clamberIndex;
        LeftMoves = leftMoves;
    }
}
