/*
 * Describes a straight run of same-coloured candies along one Disposition, with cells added in
 * order from start to end; its combination type comes from the cell count.
 */
using System;

public class LinearMatchCombinationInfo : BaseMatchCombinationInfo
{
    private Disposition _combinationDisposition;
    

    
    public LinearMatchCombinationInfo(CandyColors color, Disposition combinationDisposition) : base(color)
    {
        _combinationDisposition = combinationDisposition;
    }
    
    public Disposition CombinationDisposition { get { return _combinationDisposition; } }

    public override CandyCombinations CombinationType
    {
        get
        {
            // Length maps to type: fewer than three cells is NotMatch, three is Match3, four is
            // Match4Row, and five or more is Match5Row.
            switch (MatchIndexes.Count)
            {
                case 0:
                case 1:
                case 2:
                    return CandyCombinations.NotMatch;
                case 3:
                    return CandyCombinations.Match3;
                case 4:
                    return CandyCombinations.Match4Row;
                default:
                    return CandyCombinations.Match5Row;
            }
        }
    }

    public override string ToString()
    {
        // Start and end are the first and last stored cells, so this needs at least one index.
        return "Match " + CombinationDisposition + " color = " + Color + " length = " + MatchIndexes.Count + " start = " + MatchIndexes[0] + " end = " + MatchIndexes[MatchIndexes.Count - 1];
    }
}
