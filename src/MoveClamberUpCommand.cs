/// <summary>
/// Command naming a clamber candy's index and a second index, set once in the constructor and
/// exposed read-only.
/// </summary>
public class MoveClamberUpCommand : ICommand
{
    private Index2D _clamberIndex;
    private Index2D _secondIndex;

    public MoveClamberUpCommand(Index2D clamberIndex, Index2D secondIndex)
    {
        _clamberIndex = clamberIndex;
        _secondIndex = secondIndex;
    }

    public Index2D ClamberIndex { get { return _clamberIndex; } }
    public Index2D SecondIndex { get { return _secondIndex; } }
}
