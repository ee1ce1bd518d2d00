/// <summary>
/// Carries one board index and the new candy for it, both fixed at construction.
/// </summary>
public class ChangeCandyBoosterCommand : ICommand
{
    public readonly Index2D CandyIndex;
    public readonly ICandy NewCandy;

    public ChangeCandyBoosterCommand(Index2D candyIndex, ICandy newCandy)
    {
        CandyIndex = candyIndex;
        NewCandy = newCandy;
    }
}
