/// <summary>
/// The crystal cell at ChangerIndex recolours the candy at CandyIndex into NewCandy.
/// </summary>
public class ChangeCandyColorCommand : ICommand
{
    public readonly Index2D ChangerIndex;
    public readonly Index2D CandyIndex;
    public readonly ICandy NewCandy;

    public ChangeCandyColorCommand(Index2D changerIndex, Index2D candyIndex, ICandy newCandy)
    {
        ChangerIndex = changerIndex;
        CandyIndex = candyIndex;
        NewCandy = newCandy;
    }
}
