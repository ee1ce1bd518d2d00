/// <summary>
/// What a touch did on the board: a swipe from FieldIndex in Direction, or a double tap on it.
/// </summary>
public class GameTouchInfo
{
    public readonly Index2D FieldIndex;
    public readonly InputUtils.TouchDirection Direction;
    public readonly bool IsDoubleClick;

    public GameTouchInfo(Index2D fieldIndex, InputUtils.TouchDirection direction, bool isDoubleClick)
    {
        FieldIndex = fieldIndex;
        Direction = direction;
        IsDoubleClick = isDoubleClick;
    }
}
