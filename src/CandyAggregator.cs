/// <summary>
/// Merges two special candies into one: two twists, two crosses, or a cross with a twist in either
/// order; any other pair, including nulls, yields null.
/// </summary>
public static class CandyAggregator
{
    public static ICandy AggregateCandies(ICandy first, ICandy second)
    {
        if (first is TwistCandy && second is TwistCandy)
            return new DoubleTwistCandy();

        if (first is CrossCandy && second is CrossCandy)
            return new DoubleCrossCandy(((CrossCandy)second).Color);

        if ((first is CrossCandy && second is TwistCandy) || (first is TwistCandy && second is CrossCandy))
            return new CrossTwistCandy();

        return null;
    }
}
