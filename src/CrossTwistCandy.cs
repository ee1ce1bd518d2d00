/// <summary>
/// Colorless special candy that CandyAggregator creates from a cross and twist pair.
/// </summary>
public class CrossTwistCandy : BaseNotColoredSpecialCandy
{
}
