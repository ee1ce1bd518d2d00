/*
 * Result of one match: its combination kind, its color and the indexes of the matched cells.
 */
using System.Collections.Generic;

public interface ICombinationInfo
{
    CandyCombinations CombinationType { get; }
    CandyColors Color { get; }
    List<Index2D> MatchIndexes { get; }
}
