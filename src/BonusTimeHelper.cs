/// <summary>
/// Connects level metadata and statistics to the shared spawn rule for time bonuses, and applies
/// time deltas to the level model while queueing a matching command.
/// </summary>
public static class BonusTimeHelper
{
    public static bool SpawnOrdinaryWithTime(LevelStats levelStats)
    {
        LevelMetadata Metadata = AppModel.LevelModel.Metadata;

        // BonusTimeSpawnLimit is passed as the density, so a value of zero or less blocks time
        // bonuses even while the scene is below BonusTimeMinimumCount. The scene count comes from
        // the level model and the spawned count from levelStats.
        return Metadata.TimeBonusAvailable && AllocationElementsMathHelper.CanAllocateElement(AppModel.LevelModel.TimeBonusesCountAtScene,
                                                                                              levelStats.BonusTimeSpawned,
                                                                                              Metadata.BonusTimeSpawnLimit,
                                                                                              Metadata.BonusTimeMinimumCount,
                                                                                              Metadata.BonusTimeCountLimit,
                                                                                              levelStats.RemovedCandies,
                                                                                              levelStats.CandyMoves);
    }

    public static void UpdateTime(float deltaTime)
    {
        // Only ControllerTimeLeft changes here, unlike the continue bonus, which also moves
        // ViewTimeLeft. The same delta goes out in a ChangeTimeCommand.
        AppModel.LevelModel.ControllerTimeLeft += deltaTime;
        CommandsQueue.Instance.Push(new ChangeTimeCommand(deltaTime));
    }
}
