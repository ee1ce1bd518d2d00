/// <summary>
/// Cross candy variant that CandyAggregator creates from two crosses, keeping a color.
/// </summary>
public class DoubleCrossCandy : CrossCandy
{
    public DoubleCrossCandy(CandyColors color) : base(color)
    {
    }
}
