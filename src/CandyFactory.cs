/*
 * Turns a detected match into the special candy it creates and into the field index where that
 * candy should appear. CreateCandyFromMatch picks the candy by combination type, returning null
 * for plain three-matches and unknown types. GetCenterPositionFromMatch picks the spot: the middle
 * or crossing cell for lines and crosses, and for four-candy matches the most recently changed
 * cell, with ties broken by Unity's Random.
 */
using UnityEngine;

public static class CandyFactory
{
    public static ICandy CreateCandyFromMatch(ICombinationInfo match)
    {
        switch (match.CombinationType)
        {
            case CandyCombinations.Match4Row:
                return CreateTwistCandy(match);
            case CandyCombinations.Match4Square:
                return new BeeCandy(match.Color);
            case CandyCombinations.Match5Row:
                return new JockerCandy();
            case CandyCombinations.Match5Cross:
                return new CrossCandy(match.Color);
            default:
                return null;
        }
    }

    public static Index2D GetCenterPositionFromMatch(ICandyField field, ICombinationInfo match)
    {
        switch (match.CombinationType)
        {
            case CandyCombinations.Match3:
                // Middle element of the match list; with three indexes this is element 1, with
                // four it is element 2.
                return match.MatchIndexes[match.MatchIndexes.Count / 2];
            case CandyCombinations.Match4Row:
                return FindIndexWithLatestChanges(field, match.MatchIndexes);
            case CandyCombinations.Match4Square:
                return FindIndexWithLatestChanges(field, match.MatchIndexes);
            case CandyCombinations.Match5Row:
                // A five-in-row match that is also a cross match uses its crossing cell; otherwise
                // the middle cell.
                return match is CrossMatchCombinationInfo ? ((CrossMatchCombinationInfo)match).CrossIndex : match.MatchIndexes[match.MatchIndexes.Count / 2];
            case CandyCombinations.Match5Cross:
                // Casts without checking, so a Match5Cross info must be a
                // CrossMatchCombinationInfo.
                return ((CrossMatchCombinationInfo)match).CrossIndex;
            default:
                return default(Index2D);
        }
    }

    /// <summary>
    /// Keeps the indexes whose cell ChangeStateIndex is highest: a higher value clears the list
    /// before the equality check adds it. Example: states 2, 5, 5, 3 leave the two indexes with 5.
    /// Because the running maximum starts at 0, cells with a negative state are never chosen.
    /// </summary>
    private static Index2D FindIndexWithLatestChanges(ICandyField field, System.Collections.Generic.List<Index2D> indexes)
    {
        var latestStateNumber = 0;
        var latestStateIndexes = new System.Collections.Generic.List<Index2D>();

        indexes.ForEach(index =>
        {
            var cellStateNumber = field.Cells.GetItem(index).ChangeStateIndex;
            if (cellStateNumber > latestStateNumber)
            {
                latestStateIndexes.Clear();
                latestStateNumber = cellStateNumber;
            }
            if (cellStateNumber == latestStateNumber)
            {
                latestStateIndexes.Add(index);
            }
        });

        // Random.Range with int arguments excludes the upper bound, so each kept index can be
        // picked.
        return latestStateIndexes[Random.Range(0, latestStateIndexes.Count)];
    }

    private static ICandy CreateTwistCandy(ICombinationInfo match)
    {
        // Casts to LinearMatchCombinationInfo; any disposition other than Horisontal becomes
        // Vertical.
        var rotation = ((LinearMatchCombinationInfo)match).CombinationDisposition == Disposition.Horisontal
            ? Disposition.Horisontal
            : Disposition.Vertical;
        return new TwistCandy(match.Color, rotation);
    }
}
