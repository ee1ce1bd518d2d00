/// <summary>
/// Colorless special candy that CandyAggregator creates from two twist candies.
/// </summary>
public class DoubleTwistCandy : BaseNotColoredSpecialCandy
{
}
