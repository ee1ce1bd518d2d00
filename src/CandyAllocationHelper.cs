/// <summary>
/// Pairs a spawn check with an allocation step for each special candy kind. Each NeedToAllocate
/// check feeds that kind's scene count, its in-play spawn count and its metadata limits into
/// CanAllocateElement. The matching Allocate method then raises the counters and builds the candy,
/// so the next check sees the new totals. If a positive check is not followed by Allocate, the
/// counters stay as they were for the next check.
/// </summary>
public static class CandyAllocationHelper
{
	public static bool NeedToAllocateBow(LevelStats levelStats, LevelMetadata meta)
	{
		// Subtracting StartBowsCount leaves only the bows spawned during play. With 2 at start, 3
		// spawned in all, density 5 and 12 removed candies, 12 / 5 = 2 exceeds 1, so another bow
		// may spawn if the scene is below its cap.
		return AllocationElementsMathHelper.CanAllocateElement(levelStats.BowsCountAtScene, levelStats.SpawnedBowsCount - levelStats.StartBowsCount,
															   AppModel.LevelModel.Metadata.BowTimeSpawnLimit, AppModel.LevelModel.Metadata.BowTimeMinimumCount, AppModel.LevelModel.Metadata.BowTimeCountLimit,
															   levelStats.RemovedCandies, levelStats.CandyMoves);
	}

	public static BowCandy AllocateBow(LevelStats levelStats)
	{
		// Both counters rise together: the scene count is checked against the minimum and the cap,
		// and the spawned count drives the progress comparison.
		levelStats.BowsCountAtScene++;
		levelStats.SpawnedBowsCount++;
		return new BowCandy();
	}

	public static bool NeedToAllocateBomb(LevelStats levelStats, LevelMetadata meta)
	{
		return AllocationElementsMathHelper.CanAllocateElement(levelStats.BombsCountAtScene, levelStats.SpawnedBombsCount - levelStats.StartBombsCount,
			                                                   AppModel.LevelModel.Metadata.BombTimeSpawnLimit, AppModel.LevelModel.Metadata.BombTimeMinimumCount, AppModel.LevelModel.Metadata.BombTimeCountLimit,
			                                                   levelStats.RemovedCandies, levelStats.CandyMoves);
	}

	public static BombCandy AllocateBomb(LevelStats levelStats, LevelMetadata meta, CandyColors color)
	{
		levelStats.BombsCountAtScene++;
		levelStats.SpawnedBombsCount++;
		// The bomb's timer comes from the passed metadata, and the bomb records the current
		// CandyMoves value.
		return new BombCandy(color, meta.BombTimer, levelStats.CandyMoves);
	}

	public static bool NeedToAllocateFillerWell(LevelStats levelStats, LevelMetadata meta)
	{
		// This per-level cap is checked first, and it compares the full spawned count, including
		// start wells, unlike the in-play count passed below.
		if(levelStats.SpawnedFillerWellsCount >= AppModel.LevelModel.Metadata.FillerWellSpawnLimitPerLevel)
		{
			return false;
		}

		return AllocationElementsMathHelper.CanAllocateElement(levelStats.FillerWellsCountAtScene, levelStats.SpawnedFillerWellsCount - levelStats.StartFillerWellsCount, 
															   AppModel.LevelModel.Metadata.FillerWellSpawnLimit, AppModel.LevelModel.Metadata.FillerWellMinimumCount, AppModel.LevelModel.Metadata.FillerWellCountLimit, 
			                                                   levelStats.RemovedCandies, levelStats.CandyMoves);
	}

	public static FillerWellCandy AllocateFillerWell(LevelStats levelStats, LevelMetadata meta, CandyColors color)
	{
		levelStats.FillerWellsCountAtScene++;
		levelStats.SpawnedFillerWellsCount++;
		return new FillerWellCandy(color);
	}

	public static bool NeedToAllocateClamber(LevelStats levelStats, LevelMetadata meta)
	{
		return AllocationElementsMathHelper.CanAllocateElement(levelStats.ClambersCountAtScene, levelStats.SpawnedClambersCount - levelStats.StartClambersCount,
															   AppModel.LevelModel.Metadata.ClambersSpawnLimit, AppModel.LevelModel.Metadata.ClambersMinimumCount, AppModel.LevelModel.Metadata.ClambersCountLimit,
			                                                   levelStats.RemovedCandies, levelStats.CandyMoves);
	}

	public static ClamberCandy AllocateClamber(LevelStats levelStats, LevelMetadata meta, CandyColors color)
	{
		levelStats.ClambersCountAtScene++;
		levelStats.SpawnedClambersCount++;
		return new ClamberCandy(color);
	}

	/// <summary>
	/// Only the scene count changes, and there is no spawn total for uncolored candies.
	/// MatchingCandyFieldState reads this count to decide whether to recolour.
	/// </summary>
	public static UncoloredCandy AllocateUncoloredCandy(LevelStats levelStats)
	{
		levelStats.UncoloredCandiesCountAtScene++;
		return new UncoloredCandy();
	}

	public static BlackberryFruit AllocateBlackberryFruit(LevelStats levelStats)
	{
		// Fruits track only a spawn total; no scene count is kept for them here.
		levelStats.SpawnedBlackberryCount++;
		return new BlackberryFruit();
	}

	public static WatermelonFruit AllocateWatermelonFruit(LevelStats levelStats)
	{
		levelStats.SpawnedWatermelonsCount++;
		return new WatermelonFruit();
	}
}
