using System;
using System.Collections.Generic;

/// <summary>
/// Describes a special candy created at CandyIndex from the candies at RemoveIndexes. Only scores
/// for indexes that are actually removed are kept, and each index may appear once, because
/// Dictionary.Add throws on a repeat.
/// </summary>
public class SpawnSpecialCandyInfo
{
    public ICandy Candy;
    public Index2D CandyIndex;
    public List<Index2D> RemoveIndexes;
    public Dictionary<Index2D, int> ScoresForRemovedCandy = new Dictionary<Index2D, int>();

    public SpawnSpecialCandyInfo(ICandy candy, Index2D candyIndex, List<Index2D> removeIndexes, List<KeyValuePair<Index2D, int>> scoresForeCandies)
    {
        Candy = candy;
        CandyIndex = candyIndex;
        RemoveIndexes = removeIndexes;
        foreach (var pair in scoresForeCandies)
        {
            if (RemoveIndexes.Contains(pair.Key))
            {
                ScoresForRemovedCandy.Add(pair.Key, pair.Value);
            }
        }
    }
}
