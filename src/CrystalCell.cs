/// <summary>
/// A blocked cell that also keeps the candy colour it was built with.
/// </summary>
public class CrystalCell : BaseBlockedCell
{
    public CandyColors Color;

    public CrystalCell (CandyColors color)
    {
        Color = color;
    }
}
