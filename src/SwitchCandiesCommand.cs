/// <summary>
/// Command for switching the candies at two field indexes, recording whether the swipe came from
/// the user; values are set once in the constructor.
/// </summary>
public class SwitchCandiesCommand : ICommand
{
    private Index2D _firstIndex;
    private Index2D _secondIndex;
    private bool _isUserActionSwipe;

    public SwitchCandiesCommand(Index2D firstIndex, Index2D secondIndex, bool isUserActionSwipe)
    {
        _firstIndex = firstIndex;
        _secondIndex = secondIndex;
        _isUserActionSwipe = isUserActionSwipe;
    }

    public bool IsUserActionSwipe { get { return _isUserActionSwipe; } }
    public Index2D FirstIndex { get { return _firstIndex; } }
    public Index2D SecondIndex { get { return _secondIndex; } }
}
