/// <summary>
/// Colored candy with a mutable Timer and the fixed move count given when it was created.
/// </summary>
public class BombCandy : BaseColoredCandy
{
    public int Timer;
    public readonly int CreationMoveCount;

    public BombCandy(CandyColors color, int timer, int moveCount) : base(color)
    {
        Timer = timer;
        CreationMoveCount = moveCount;
    }
}
