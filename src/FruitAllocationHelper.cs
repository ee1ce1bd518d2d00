/*
 * Decides whether a fruit may spawn from the level's counters and settings, and picks which fruit
 * kind to create.
 */
using UnityEngine;

public static class FruitAllocationHelper
{
    public static bool NeedToAllocateFruit(LevelStats levelStats, LevelMetadata meta)
    {
        // Spawning needs fewer spawned fruits than the level total and approval from the density
        // check. The on-screen limits are read from AppModel.LevelModel.Metadata, not from meta.
        return levelStats.SpawnedFruitsCount < meta.TotalIngredientsCount &&
               AllocationElementsMathHelper.CanAllocateElement(levelStats.FruitsOnScene,
                   levelStats.SpawnedFruitsCount - AppModel.LevelModel.Metadata.NumIngredientsOnScreen,
                   AppModel.LevelModel.Metadata.IngredientSpawnDensity, AppModel.LevelModel.Metadata.IngredientMinimumCountOnScreen,
                   AppModel.LevelModel.Metadata.NumIngredientsOnScreen,
                   levelStats.RemovedCandies, levelStats.CandyMoves);
    }

    public static BaseFruit GetFruitToAllocate(LevelStats levelStats, LevelMetadata meta)
    {
        bool spawnBlackberry = levelStats.SpawnedBlackberryCount < meta.BlackberryCount;
        bool spawnWatermelon = levelStats.SpawnedWatermelonsCount < meta.WatermelonsCount;

        // With both kinds still owed, blackberry is chosen about half the time. Otherwise
        // blackberry is chosen only if owed, and every other case yields a watermelon.
        if (spawnBlackberry && spawnWatermelon ? Random.value <= 0.5f : spawnBlackberry)
        {
            return CandyAllocationHelper.AllocateBlackberryFruit(levelStats);
        }

        return CandyAllocationHelper.AllocateWatermelonFruit(levelStats);
    }
}
