/*
 * Maps candy types to one shared matcher each, built once in the static constructor; lookup
 * returns null for unregistered types.
 */
using System;
using System.Collections.Generic;

public static class CandyMatchersRegistry
{
    private static readonly Dictionary<Type, ICandyMatcher> _candyMatchers;
    
    static CandyMatchersRegistry()
    {
        _candyMatchers = new Dictionary<Type, ICandyMatcher>
        {
            {typeof(TwistCandy),        new TwistCandyMatcher()},
            {typeof(CrossCandy),        new CrossCandyMatcher()},
			{typeof(BeeCandy),          new BeeCandyMatcher()},
            {typeof(JockerCandy),       new JockerCandyMatcher()},
            {typeof(DoubleTwistCandy),  new DoubleTwistCandyMatcher()}, 
            {typeof(DoubleCrossCandy),  new DoubleCrossCandyMatcher()},
            {typeof(CrossTwistCandy),   new CrossTwistCandyMatcher()},
        };
    }

    public static ICandyMatcher GetCandyMatcher(ICandy candy)
    {
        // Keys are exact runtime types, so a subclass of a registered candy gets no matcher; a
        // null candy throws here.
        if (_candyMatchers.ContainsKey(candy.GetType()))
            return _candyMatchers[candy.GetType()];

        return null;
    }
}
