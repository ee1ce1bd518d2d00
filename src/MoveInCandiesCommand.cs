/*
 * Command bringing a list of candies in at a spawn index with a vertical shift, a timeout and a
 * new-candies flag defaulting to true. The first constructor starts an empty list filled through
 * AddCandy; the second keeps the caller's list by reference, so AddCandy then modifies that list.
 */
using System.Collections.Generic;

public class MoveInCandiesCommand : ICommand
{
    public Index2D SpawnIndex;
    public List<ICandy> Candies;
    public int MoveDeltaY;
    public float Timeout;
    public bool IsNewCandies;

    public MoveInCandiesCommand(Index2D spawnIndex, int moveDeltaY, float timeout = 0.0f, bool isNewCandies = true)
    {
        SpawnIndex = spawnIndex;
        MoveDeltaY = moveDeltaY;
        Candies = new List<ICandy>();
        Timeout = timeout;
        IsNewCandies = isNewCandies;
    }

    public MoveInCandiesCommand(Index2D spawnIndex, int moveDeltaY, List<ICandy> candies, float timeout = 0.0f, bool isNewCandies = true)
    {
        SpawnIndex = spawnIndex;
        MoveDeltaY = moveDeltaY;
        Candies = candies;
        Timeout = timeout;
        IsNewCandies = isNewCandies;
    }

    public void AddCandy(ICandy candy)
    {
        Candies.Add(candy);
    }
}
