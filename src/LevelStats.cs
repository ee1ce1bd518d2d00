/*
 * Holds the per-level counters that gameplay code feeds through the OnCandy hooks and that target
 * checks read back. Candies created, removed or combined arrive at these hooks, and each hook
 * tests the candy's runtime type to bump the matching counters. The other fields are plain public
 * counters set outside this class. Derived properties such as LeftMoves and FruitsOnScene are
 * computed from these fields on every read, so they never go stale.
 */
using System;
using System.Collections.Generic;

public class LevelStats
{
    public GameState GameStatus;

    public int CandyMoves;
    public int TotalMoves;
    public int FinishCandyMoves;
    /// <summary>
    /// Moves still available: with TotalMoves 30 and CandyMoves 12 this reads 18. Nothing clamps
    /// it, so it goes negative if CandyMoves passes TotalMoves.
    /// </summary>
    public int LeftMoves
    {
        get
        {
            return TotalMoves - CandyMoves;
        }
    }

    public int LastProcessedCandyMoves;

    public int BonusTimeSpawned;

    public bool WinTwistsCreated;
    public int WinTwistsCount;

    public bool LastChanceUsed;
    public int LastChanceUsedTimes;

    public int ClearedJelly;
    public int ClearedJellyStars;
    public int ClearedLocks;
    public int ClearedIce;
    public int ClearedGums;

    public int SpawnedWatermelonsCount;
    public int CollectedWatermelonsCount;
    public int SpawnedFruitsCount
    {
        get { return SpawnedWatermelonsCount + SpawnedBlackberryCount; }
    }
    public int CollectedFruitsCount
    {
        get { return CollectedWatermelonsCount + CollectedBlackberryCount; }
    }
    /// <summary>
    /// Fruits spawned but not yet collected, summed over watermelons and blackberries; e.g. 5
    /// spawned and 3 collected gives 2.
    /// </summary>
    public int FruitsOnScene
    {
        get { return SpawnedFruitsCount - CollectedFruitsCount; }
    }

    public int SpawnedBlackberryCount;
    public int CollectedBlackberryCount;

    public int StartBowsCount;
    public int SpawnedBowsCount;
    public int BowsCountAtScene;

    public int StartBombsCount;
    public int SpawnedBombsCount;
    public int BombsCountAtScene;

    public int StartFillerWellsCount;
    public int SpawnedFillerWellsCount;
    public int FillerWellsCountAtScene;

    public int StartClambersCount;
    public int SpawnedClambersCount;
    public int ClambersCountAtScene;
    public int FinishedClambersCount;

    public int UncoloredCandiesCountAtScene;
    public int RemovedUncoloredCandiesCount;

    public int RemovedCandies;
    public int RemovedTwists;
    public int RemovedCross;
    public int RemovedJockers;
    public int RemovedBees;
    public int RemovedBows;
    public int TwistsCreated;
    public int JockersCreated;
    public int CrossCreated;
    public int BeeCreated;
    public bool SpawnPopcornAwailable;

    public int CombinedTwistTwist;
    public int CombinedCrossCross;
    public int CombinedJockerJocker;
    public int CombinedCrossTwist;
    public int CombinedJockerCross;
    public int CombinedJockerTwist;
    public int CombinedBeeTwist;
    public int CombinedBeeCross;
    public int CombinedBeeJocker;
    public int CombinedBeeBee;

    /// <summary>
    /// Removed coloured candies per colour. The constructor preloads every enum value with 0, so
    /// the ++ in OnCandyRemoved never meets a missing key.
    /// </summary>
    public Dictionary<CandyColors, int> RemovedCandiesByColor = new Dictionary<CandyColors, int>();

    public LevelStats()
    {
        foreach (CandyColors color in Enum.GetValues(typeof(CandyColors)))
        {
            RemovedCandiesByColor.Add(color, 0);
        }
    }

    public void OnCandyCreated(ICandy candy)
    {
        if (candy is TwistCandy)
        {
            TwistsCreated++;
        }
        if (candy is CrossCandy)
        {
            CrossCreated++;
        }
        if (candy is JockerCandy)
        {
            JockersCreated++;
        }
        if (candy is BeeCandy)
        {
            BeeCreated++;
        }
    }

    /// <summary>
    /// Counts every removal in RemovedCandies, then updates the type-specific counters. The checks
    /// are independent ifs rather than else-if, so a candy whose type passes several is tests bumps
    /// each matching counter.
    /// </summary>
    public void OnCandyRemoved(ICandy candy)
    {
        RemovedCandies++;

        // Double twists, double crosses and cross-twist combos count only toward RemovedCandies.
        // Returning here keeps them out of the colour tally and out of all per-type and on-scene
        // counters.
        if (candy is DoubleTwistCandy || candy is DoubleCrossCandy || candy is CrossTwistCandy)
            return;

        // Only BaseColoredCandy exposes Color, so only those candies feed RemovedCandiesByColor,
        // which the colour order targets read.
        if(candy is BaseColoredCandy)
            RemovedCandiesByColor[(candy as BaseColoredCandy).Color]++;

        if (candy is TwistCandy)
        {
            RemovedTwists++;
        }
        if (candy is CrossCandy)
        {
            RemovedCross++;
        }
        if (candy is JockerCandy)
        {
            RemovedJockers++;
        }
        if (candy is BeeCandy)
        {
            RemovedBees++;
        }
        // This class only decrements the on-scene counts and never increments them, so they rely
        // on callers raising them when such candies appear.
        if (candy is BombCandy)
        {
            BombsCountAtScene--;
        }
        if (candy is FillerWellCandy)
        {
            FillerWellsCountAtScene--;
        }
        if (candy is ClamberCandy)
        {
            ClambersCountAtScene--;
        }
        // Both uncoloured kinds share one on-scene count and one removal count, which the
        // uncoloured order target compares against its quantity.
        if((candy is UncoloredCandy) || (candy is UncoloredCandyUpgraded))
        {
            UncoloredCandiesCountAtScene--;
            RemovedUncoloredCandiesCount++;
        }
        if(candy is BowCandy)
        {
            RemovedBows++;
            BowsCountAtScene--;
        }
    }

    /// <summary>
    /// Tallies one pair of special candies combined by the player. Each mixed pair is tested in
    /// both orders, so (Twist, Jocker) and (Jocker, Twist) land in the same counter. Same-type
    /// pairs are tested first and the first matching branch wins. Any other pairing changes
    /// nothing.
    /// </summary>
    public void OnCandiesCombined(ICandy first, ICandy second)
    {
        if (first is JockerCandy && second is JockerCandy)
        {
            CombinedJockerJocker++;
        }
        else if (first is TwistCandy && second is TwistCandy)
        {
            CombinedTwistTwist++;
        }
        else if (first is CrossCandy && second is CrossCandy)
        {
            CombinedCrossCross++;
        }
        else if (first is BeeCandy && second is BeeCandy)
        {
            CombinedBeeBee++;
        }
        else if ((first is JockerCandy && second is TwistCandy) || (first is TwistCandy && second is JockerCandy))
        {
            CombinedJockerTwist++;
        }
        else if ((first is JockerCandy && second is CrossCandy) || (first is CrossCandy && second is JockerCandy))
        {
            CombinedJockerCross++;
        }
        else if ((first is TwistCandy && second is CrossCandy) || (first is CrossCandy && second is TwistCandy))
        {
            CombinedCrossTwist++;
        }
        else if ((first is BeeCandy && second is TwistCandy) || (first is TwistCandy && second is BeeCandy))
        {
            CombinedBeeTwist++;
        }
        else if ((first is BeeCandy && second is CrossCandy) || (first is CrossCandy && second is BeeCandy))
        {
            CombinedBeeCross++;
        }
        else if ((first is BeeCandy && second is JockerCandy) || (first is JockerCandy && second is BeeCandy))
        {
            CombinedBeeJocker++;
        }
    }
}
