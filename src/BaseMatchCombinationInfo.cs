/*
 * Holds the colour and the ordered list of board cells of one match; MatchIndexes exposes the live
 * list, so subclasses fill it directly or through AddIndex.
 */
using System.Collections.Generic;

using UnityEngine;

public abstract class BaseMatchCombinationInfo : ICombinationInfo
{
    List<Index2D> _matchIndexes = new List<Index2D>();
    private CandyColors _color;

    protected BaseMatchCombinationInfo(CandyColors color)
    {
        _color = color;
    }

    public List<Index2D> MatchIndexes { get { return _matchIndexes; } }

    public void AddIndex(Index2D index)
    {
        _matchIndexes.Add(index);
    }

    public abstract CandyCombinations CombinationType
    {
        get;
    }

    public CandyColors Color { get { return _color; } }

}
