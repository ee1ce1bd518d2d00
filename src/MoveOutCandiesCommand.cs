/// <summary>
/// Command for a block of candies starting at FirstItemIndex and BlockHeight tall, removed at
/// RemoveAtIndex, with a start timeout defaulting to zero.
/// </summary>
public class MoveOutCandiesCommand : ICommand
{
    public Index2D FirstItemIndex;
    public int BlockHeight;
    public Index2D RemoveAtIndex;
    public float StartTimeout;

    public MoveOutCandiesCommand(Index2D firstItemIndex, int blockHeight, Index2D removeAtIndex, float startTimeout = 0.0f)
    {
        FirstItemIndex = firstItemIndex;
        BlockHeight = blockHeight;
        RemoveAtIndex = removeAtIndex;
        StartTimeout = startTimeout;
    }
}
