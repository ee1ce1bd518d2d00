/*
 * Merges two intersecting line matches into one cross-shaped match coloured like the first line.
 * The constructor copies every cell of the first line, then walks the second, recording the shared
 * cell as CrossIndex and appending the rest, so no cell is listed twice.
 */
using System;
using System.Linq;

public class CrossMatchCombinationInfo : BaseMatchCombinationInfo
{
    private Index2D _crossIndex;
    private bool _isMatch5Cross;

    public CrossMatchCombinationInfo(LinearMatchCombinationInfo combination1, LinearMatchCombinationInfo combination2) : base(combination1.Color)
    {
        _isMatch5Cross = combination1.CombinationType == CandyCombinations.Match5Row || combination2.CombinationType == CandyCombinations.Match5Row;
        MatchIndexes.AddRange(combination1.MatchIndexes);
        // Example: vertical (2,0),(2,1),(2,2) and horizontal (0,1),(1,1),(2,1) yield CrossIndex
        // (2,1) and five cells.
        foreach (var index in combination2.MatchIndexes)
        {
            if (MatchIndexes.Contains(index))
                _crossIndex = index;
            else
                AddIndex(index);
        }
    }

    public override CandyCombinations CombinationType
    {
        get
        {
            if (_isMatch5Cross)
                return CandyCombinations.Match5Row;
            return CandyCombinations.Match5Cross;
        }
    }

    public Index2D CrossIndex { get { return _crossIndex; } }

    public override string ToString()
    {
        return "Match Cross color = " + Color + " length = " + MatchIndexes.Count + " cross = " + CrossIndex;
    }
}
