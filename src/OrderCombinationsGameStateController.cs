/*
 * Turns the level's ItemsToOrder into order targets: candies removed by color, special candies
 * removed or spawned, and special-candy combinations. Each item's numeric id picks a TargetType
 * and a check that compares a LevelStats counter with the item's quantity, which each lambda
 * captures. Only the six colored-candy targets also register a progress function. After every item
 * has been added, FinishTargetsInit sorts and publishes the list, and ProcessGameState declares a
 * win once every check, including the base score check, passes.
 */
using System;

public class OrderCombinationsGameStateController : BaseGameStateController
{
    public OrderCombinationsGameStateController(ILevelProvider levelProvider) : base(levelProvider)
    {
        // Unknown ids fall to default and add nothing; a repeated id makes AddTarget throw when it
        // adds a second check for the same type.
        Array.ForEach(AppModel.LevelModel.Metadata.ItemsToOrder, metadata =>
        {
            int quantity = metadata.Quantity;

            switch (metadata.Id)
            {
                default:
                    break;
                case 2:
                    // Progress is removed count over quantity; the 1f makes it a float division,
                    // so 15 of 30 blue candies gives 0.5, and the value can exceed 1.
                    AddTarget(TargetType.BlueCandy, quantity,
                        () => _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Blue] >= quantity,
                        () => (1f * _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Blue] / quantity));
                    break;
                case 3:
                    AddTarget(TargetType.GreenCandy, quantity,
                        () => _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Green] >= quantity,
                        () => (1f * _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Green] / quantity));
                    break;
                case 1:
                    AddTarget(TargetType.RedCandy, quantity,
                        () => _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Red] >= quantity,
                        () => (1f * _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Red] / quantity));
                    break;
                case 4:
                    // Id 4 reads the Violet color for the PurpleCandy target.
                    AddTarget(TargetType.PurpleCandy, quantity,
                        () => _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Violet] >= quantity,
                        () => (1f * _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Violet] / quantity));
                    break;
                case 5:
                    AddTarget(TargetType.YellowCandy, quantity,
                        () => _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Yellow] >= quantity,
                        () => (1f * _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Yellow] / quantity));
                    break;
                case 6:
                    AddTarget(TargetType.OrangeCandy, quantity,
                        () => _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Orange] >= quantity,
                        () => (1f * _levelProvider.LevelStats.RemovedCandiesByColor[CandyColors.Orange] / quantity));
                    break;
                case 7:
                    // Targets from here on have no progress function, so TargetDonePercent returns
                    // -1 for them.
                    AddTarget(TargetType.Twist, quantity, () => _levelProvider.LevelStats.RemovedTwists >= quantity);
                    break;
                case 8:
                    // The Bear target is counted through RemovedCross.
                    AddTarget(TargetType.Bear, quantity, () => _levelProvider.LevelStats.RemovedCross >= quantity);
                    break;
                case 9:
                    AddTarget(TargetType.Jocker, quantity, () => _levelProvider.LevelStats.RemovedJockers >= quantity);
                    break;
                case 16:
                    AddTarget(TargetType.Bee, quantity, () => _levelProvider.LevelStats.RemovedBees >= quantity);
                    break;
                case 21:
                    // Bows spawned minus bows still on the scene; 10 spawned with 3 left gives 7.
                    AddTarget(TargetType.Bow, quantity, () => _levelProvider.LevelStats.SpawnedBowsCount - _levelProvider.LevelStats.BowsCountAtScene >= quantity);
                    break;
                case 22:
                    AddTarget(TargetType.Bomb, quantity, () => _levelProvider.LevelStats.SpawnedBombsCount - _levelProvider.LevelStats.BombsCountAtScene >= quantity);
                    break;
                case 23:
                    // Clambers also subtract the finished ones, so 10 spawned, 2 on the scene and
                    // 3 finished gives 5.
                    AddTarget(TargetType.Clamber, quantity, () => _levelProvider.LevelStats.SpawnedClambersCount - _levelProvider.LevelStats.ClambersCountAtScene - _levelProvider.LevelStats.FinishedClambersCount >= quantity);
                    break;
                case 24:
                    AddTarget(TargetType.Uncolored, quantity, () => _levelProvider.LevelStats.RemovedUncoloredCandiesCount >= quantity);
                    break;
                case 10:
                    // Ids 10 to 15 and 17 to 20 each read their own Combined counter.
                    AddTarget(TargetType.TwistTwist, quantity, () => _levelProvider.LevelStats.CombinedTwistTwist >= quantity);
                    break;
                case 11:
                    AddTarget(TargetType.TwistBear, quantity, () => _levelProvider.LevelStats.CombinedCrossTwist >= quantity);
                    break;
                case 12:
                    AddTarget(TargetType.TwistJocker, quantity, () => _levelProvider.LevelStats.CombinedJockerTwist >= quantity);
                    break;
                case 13:
                    AddTarget(TargetType.BearBear, quantity, () => _levelProvider.LevelStats.CombinedCrossCross >= quantity);
                    break;
                case 14:
                    AddTarget(TargetType.BearJocker, quantity, () => _levelProvider.LevelStats.CombinedJockerCross >= quantity);
                    break;
                case 15:
                    AddTarget(TargetType.JockerJocker, quantity, () => _levelProvider.LevelStats.CombinedJockerJocker >= quantity);
                    break;
                case 17:
                    AddTarget(TargetType.BeeBee, quantity, () => _levelProvider.LevelStats.CombinedBeeBee >= quantity);
                    break;
                case 18:
                    AddTarget(TargetType.BeeTwist, quantity, () => _levelProvider.LevelStats.CombinedBeeTwist >= quantity);
                    break;
                case 19:
                    AddTarget(TargetType.BeeCross, quantity, () => _levelProvider.LevelStats.CombinedBeeCross >= quantity);
                    break;
                case 20:
                    AddTarget(TargetType.BeeJocker, quantity, () => _levelProvider.LevelStats.CombinedBeeJocker >= quantity);
                    break;
            }
        });

        // Runs after the ForEach loop, so the published list holds every added target in sorted
        // order.
        FinishTargetsInit();
    }

    public override GameState ProcessGameState()
    {
        if (_levelProvider.LevelStats.GameStatus != GameState.Playing)
        {
            return _levelProvider.LevelStats.GameStatus;
        }

        // Win is set before base.ProcessGameState runs, so meeting the last target on the final
        // move still counts as a win.
        if (IsAllTargetsDone())
        {
            SetGameStateTo(GameState.Win);
        }

        return base.ProcessGameState();
    }
}
