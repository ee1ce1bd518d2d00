/*
 * Event asking for the available combinations, which come back through the callback as a list of
 * cell index pairs.
 */
using System;
using System.Collections.Generic;

public class CheckCombinationsEvent : IEvent
{
    public Action<List<KeyValuePair<Index2D, Index2D>>> Callback;

    public CheckCombinationsEvent(Action<List<KeyValuePair<Index2D, Index2D>>> callback)
    {
        Callback = callback;
    }
}
