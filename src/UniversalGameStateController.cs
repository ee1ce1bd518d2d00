/// <summary>
/// Builds the level's win conditions from level metadata and checks them each time the game state
/// is processed. Each Init method walks one part of the metadata and registers targets through
/// AddTarget, passing a completion test and a progress ratio. Both read LevelStats or the level
/// model live on every call. The constructor runs all three Init passes before FinishTargetsInit.
/// ProcessGameState declares a win once every target reports done while the game is still playing,
/// then defers to the base class.
/// </summary>
public class UniversalGameStateController: BaseGameStateController
{
    public UniversalGameStateController(ILevelProvider levelProvider) : base(levelProvider)
    {
        // These three passes set the order in which targets are added, and FinishTargetsInit runs
        // last so it sees every target added here.
        InitCollectFruitsTargets(levelProvider);
        InitClearCellsTargets(levelProvider);
        InitOrderCombinationsTargets(levelProvider);

        FinishTargetsInit();
    }

    #region Targets Init

    /// <summary>
    /// Adds a target for each fruit kind whose metadata count is positive. A count of 0 adds none,
    /// which also keeps the progress ratio from dividing by zero.
    /// </summary>
    public void InitCollectFruitsTargets(ILevelProvider levelProvider)
    {
        if (AppModel.LevelModel.Metadata.BlackberryCount > 0)
        {
            // Done when collected blackberries reach the metadata count. Progress is the collected
            // share, e.g. 3 of 4 gives 0.75, and it is not clamped at 1.
            AddTarget(TargetType.Blackberry, AppModel.LevelModel.Metadata.BlackberryCount, 
                () => _levelProvider.LevelStats.CollectedBlackberryCount >= AppModel.LevelModel.Metadata.BlackberryCount,
                () => (float)_levelProvider.LevelStats.CollectedBlackberryCount / AppModel.LevelModel.Metadata.BlackberryCount);
        }

        // Watermelons follow the same pattern against their own metadata count and LevelStats
        // counter.
        if (AppModel.LevelModel.Metadata.WatermelonsCount > 0)
        {
            AddTarget(TargetType.Watermelon, AppModel.LevelModel.Metadata.WatermelonsCount,
                () => _levelProvider.LevelStats.CollectedWatermelonsCount >= AppModel.LevelModel.Metadata.WatermelonsCount,
                () => (float)_levelProvider.LevelStats.CollectedWatermelonsCount / AppModel.LevelModel.Metadata.WatermelonsCount);
        }
    }

    /// <summary>
    /// Maps each numeric id in LightUpItems to a cell target. Ids without a case are skipped, and
    /// these ids are unrelated to the ids used by ItemsToOrder.
    /// </summary>
    public void InitClearCellsTargets(ILevelProvider levelProvider)
    {
        if (AppModel.LevelModel.Metadata.LightUpItems == null)
        {
            return;
        }

        System.Array.ForEach(AppModel.LevelModel.Metadata.LightUpItems, metadata =>
        {
            // Copied into a local for each item, so each lambda keeps its own quantity. Progress
            // divisions are done in float, so a quantity of 0 gives infinity or NaN rather than an
            // exception.
            int quantity = metadata.Quantity;

            switch (metadata.Id)
            {
                // Cleared-cell targets compare a LevelStats cleared counter against quantity; e.g.
                // 12 cleared of 20 gives progress 0.6.
                case 2: AddTarget(TargetType.Jelly, quantity,
                                      () => _levelProvider.LevelStats.ClearedJelly >= quantity,
                                      () => (float)_levelProvider.LevelStats.ClearedJelly / quantity);
                    break;
                case 3: AddTarget(TargetType.JellyStars, quantity,
                                      () => _levelProvider.LevelStats.ClearedJellyStars >= quantity,
                                      () => (float)_levelProvider.LevelStats.ClearedJellyStars / quantity);
                    break;
                case 7: AddTarget(TargetType.Locks, quantity,
                                      () => _levelProvider.LevelStats.ClearedLocks >= quantity,
                                      () => (float)_levelProvider.LevelStats.ClearedLocks / quantity);
                    break;
                case 5: AddTarget(TargetType.Ice, quantity,
                                      () => _levelProvider.LevelStats.ClearedIce >= quantity,
                                      () => (float)_levelProvider.LevelStats.ClearedIce / quantity);
                    break;
                // Popcorn counts down instead of up: it is done when none is left on the field.
                // Progress is the cleared share, e.g. quantity 8 with 2 left gives 1 - 0.25 =
                // 0.75.
                case 13: AddTarget(TargetType.Popcorn, quantity,
                                      () => AppModel.LevelModel.PopcornsOnFieldCount <= 0,
                                      () => 1 - AppModel.LevelModel.PopcornsOnFieldCount / (float)quantity);
                    break;
                case 15: AddTarget(TargetType.Gum, quantity,
                                      () => _levelProvider.LevelStats.ClearedGums >= quantity,
                                      () => (float)_levelProvider.LevelStats.ClearedGums / quantity);
                    break;
                // Filler targets compare the live count of fillers on the field, not a cleared
                // counter, so progress drops if that count falls.
                case 21: AddTarget(TargetType.Filler, quantity,
                                      () => AppModel.LevelModel.FillersOnFieldCount >= quantity,
                                      () => (float)AppModel.LevelModel.FillersOnFieldCount / quantity);
                    break;
                case 22: AddTarget(TargetType.Filler2, quantity,
                                      () => AppModel.LevelModel.Fillers2OnFieldCount >= quantity,
                                      () => (float)AppModel.LevelModel.Fillers2OnFieldCount / quantity);
                    break;
                case 23: AddTarget(TargetType.Filler3, quantity,
                                      () => AppModel.LevelModel.Fillers3OnFieldCount >= quantity,
                                      () => (float)AppModel.LevelModel.Fillers3OnFieldCount / quantity);
                    break;
            }
        });
    }

    /// <summary>
    /// Maps each ItemsToOrder id to a colour, special-candy, removal or combination target;
    /// unlisted ids add nothing.
    /// </summary>
    public void InitOrderCombinationsTargets(ILevelProvider levelProvider)
    {
        if (AppModel.LevelModel.Metadata.ItemsToOrder == null)
        {
            return;
        }

        System.Array.ForEach(AppModel.LevelModel.Metadata.ItemsToOrder, metadata =>
        {
            int quantity = metadata.Quantity;

            switch (metadata.Id)
            {
                // Colour targets read RemovedCandiesByColor, which LevelStats preloads for every
                // colour, so the indexer finds each key.
                case 1: AddTarget(TargetType.RedCandy, quantity,
                                      () => _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Red] >= quantity,
                                      () => (float)_levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Red] / quantity);
                    break;
                case 2: AddTarget(TargetType.BlueCandy, quantity,
                                      () => _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Blue] >= quantity,
                                      () => (float)_levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Blue] / quantity);
                    break;
                case 3: AddTarget(TargetType.GreenCandy, quantity,
                                      () => _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Green] >= quantity,
                                      () => (float)_levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Green] / quantity);
                    break;
                // Id 4 pairs TargetType.PurpleCandy with CandyColors.Violet.
                case 4: AddTarget(TargetType.PurpleCandy, quantity,
                                      () => _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Violet] >= quantity,
                                      () => (float)_levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Violet] / quantity);
                    break;
                case 5: AddTarget(TargetType.YellowCandy, quantity,
                                      () => _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Yellow] >= quantity,
                                      () => (float)_levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Yellow] / quantity);
                    break;
                case 6: AddTarget(TargetType.OrangeCandy, quantity,
                                      () => _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Orange] >= quantity,
                                      () => (float)_levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Orange] / quantity);
                    break;
                // Special-candy targets read LevelStats removal counters, which skip removals of
                // DoubleTwistCandy, DoubleCrossCandy and CrossTwistCandy.
                case 7: AddTarget(TargetType.Twist, quantity,
                                      () => _levelProvider.LevelStats.RemovedTwists >= quantity,
                                      () => (float)_levelProvider.LevelStats.RemovedTwists / quantity);
                    break;
                case 8: AddTarget(TargetType.Bear, quantity,
                                      () => _levelProvider.LevelStats.RemovedCross >= quantity,
                                      () => (float)_levelProvider.LevelStats.RemovedCross / quantity);
                    break;
                case 9: AddTarget(TargetType.Jocker, quantity,
                                      () => _levelProvider.LevelStats.RemovedJockers >= quantity,
                                      () => (float)_levelProvider.LevelStats.RemovedJockers / quantity);
                    break;
                case 16: AddTarget(TargetType.Bee, quantity,
                                      () => _levelProvider.LevelStats.RemovedBees >= quantity,
                                      () => (float)_levelProvider.LevelStats.RemovedBees / quantity);
                    break;
                // Bows removed are derived as spawned minus still on scene; e.g. 10 spawned with 4
                // remaining counts as 6.
                case 21: AddTarget(TargetType.Bow, quantity,
                                      () => _levelProvider.LevelStats.SpawnedBowsCount - _levelProvider.LevelStats.BowsCountAtScene >= quantity,
                                      () => (float)(_levelProvider.LevelStats.SpawnedBowsCount - _levelProvider.LevelStats.BowsCountAtScene) / quantity);
                    break;
                // Bombs use the same spawned-minus-on-scene derivation as bows.
                case 22: AddTarget(TargetType.Bomb, quantity,
                                      () => _levelProvider.LevelStats.SpawnedBombsCount - _levelProvider.LevelStats.BombsCountAtScene >= quantity,
                                      () => (float)(_levelProvider.LevelStats.SpawnedBombsCount - _levelProvider.LevelStats.BombsCountAtScene) / quantity);
                    break;
                // Finished clambers are subtracted as well, so they don't count as removed: 10
                // spawned, 3 on scene and 2 finished gives 5.
                case 23: AddTarget(TargetType.Clamber, quantity,
                                      () => _levelProvider.LevelStats.SpawnedClambersCount - _levelProvider.LevelStats.ClambersCountAtScene - _levelProvider.LevelStats.FinishedClambersCount >= quantity,
                                      () => (float)(_levelProvider.LevelStats.SpawnedClambersCount - _levelProvider.LevelStats.ClambersCountAtScene - _levelProvider.LevelStats.FinishedClambersCount) / quantity);
                    break;
                // Counts removals of both uncoloured kinds, since LevelStats raises
                // RemovedUncoloredCandiesCount for each.
                case 24: AddTarget(TargetType.Uncolored, quantity,
                                      () => _levelProvider.LevelStats.RemovedUncoloredCandiesCount >= quantity,
                                      () => (float)_levelProvider.LevelStats.RemovedUncoloredCandiesCount / quantity);
                    break;
                // Combination ids read the order-insensitive pair counters in LevelStats. For
                // example, id 11 uses CombinedCrossTwist whichever order the two candies were
                // combined in.
                case 10: AddTarget(TargetType.TwistTwist, quantity,
                                      () => _levelProvider.LevelStats.CombinedTwistTwist >= quantity,
                                      () => (float)_levelProvider.LevelStats.CombinedTwistTwist / quantity);
                    break;
                case 11: AddTarget(TargetType.TwistBear, quantity,
                                      () => _levelProvider.LevelStats.CombinedCrossTwist >= quantity,
                                      () => (float)_levelProvider.LevelStats.CombinedCrossTwist / quantity);
                    break;
                case 12: AddTarget(TargetType.TwistJocker, quantity,
                                      () => _levelProvider.LevelStats.CombinedJockerTwist >= quantity,
                                      () => (float)_levelProvider.LevelStats.CombinedJockerTwist / quantity);
                    break;
                case 13: AddTarget(TargetType.BearBear, quantity,
                                      () => _levelProvider.LevelStats.CombinedCrossCross >= quantity,
                                      () => (float)_levelProvider.LevelStats.CombinedCrossCross / quantity);
                    break;
                case 14: AddTarget(TargetType.BearJocker, quantity,
                                      () => _levelProvider.LevelStats.CombinedJockerCross >= quantity,
                                      () => (float)_levelProvider.LevelStats.CombinedJockerCross / quantity);
                    break;
                case 15: AddTarget(TargetType.JockerJocker, quantity,
                                      () => _levelProvider.LevelStats.CombinedJockerJocker >= quantity,
                                      () => (float)_levelProvider.LevelStats.CombinedJockerJocker / quantity);
                    break;
                case 17: AddTarget(TargetType.BeeBee, quantity,
                                      () => _levelProvider.LevelStats.CombinedBeeBee >= quantity,
                                      () => (float)_levelProvider.LevelStats.CombinedBeeBee / quantity);
                    break;
                case 18: AddTarget(TargetType.BeeTwist, quantity,
                                      () => _levelProvider.LevelStats.CombinedBeeTwist >= quantity,
                                      () => (float)_levelProvider.LevelStats.CombinedBeeTwist / quantity);
                    break;
                case 19: AddTarget(TargetType.BeeCross, quantity,
                                      () => _levelProvider.LevelStats.CombinedBeeCross >= quantity,
                                      () => (float)_levelProvider.LevelStats.CombinedBeeCross / quantity);
                    break;
                case 20: AddTarget(TargetType.BeeJocker, quantity,
                                      () => _levelProvider.LevelStats.CombinedBeeJocker >= quantity,
                                      () => (float)_levelProvider.LevelStats.CombinedBeeJocker / quantity);
                    break;
            }
        });
    }

    #endregion

    /// <summary>
    /// Once the status has left Playing, it is returned as is, so a finished level is not
    /// re-evaluated here. Otherwise the targets are checked first, so a win set here is in place
    /// before the base class runs its own processing.
    /// </summary>
    public override GameState ProcessGameState()
    {
        if (_levelProvider.LevelStats.GameStatus != GameState.Playing)
        {
            return _levelProvider.LevelStats.GameStatus;
        }

        if (IsAllTargetsDone())
        {
            SetGameStateTo(GameState.Win);
        }

        return base.ProcessGameState();
    }
}
