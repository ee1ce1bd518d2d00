/// <summary>
/// Command marking the field index where the remove-candy booster was used.
/// </summary>
public class RemoveCandyBoosterCommand : ICommand
{
    public Index2D Index;

    public RemoveCandyBoosterCommand(Index2D index)
    {
        Index = index;
    }
}
