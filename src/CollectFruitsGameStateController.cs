/// <summary>
/// Adds a Blackberry and a Watermelon target, each only when the metadata count is above zero, and
/// declares a win once those checks and the base score check all pass. Each check reads the
/// metadata count again on every call.
/// </summary>
public class CollectFruitsGameStateController : BaseGameStateController
{
    public CollectFruitsGameStateController(ILevelProvider levelProvider) : base(levelProvider)
    {
        if (AppModel.LevelModel.Metadata.BlackberryCount > 0)
        {
            AddTarget(TargetType.Blackberry, AppModel.LevelModel.Metadata.BlackberryCount,
                () => _levelProvider.LevelStats.CollectedBlackberryCount >= AppModel.LevelModel.Metadata.BlackberryCount
            );
        }

        if (AppModel.LevelModel.Metadata.WatermelonsCount > 0)
        {
            AddTarget(TargetType.Watermelon, AppModel.LevelModel.Metadata.WatermelonsCount,
                () => _levelProvider.LevelStats.CollectedWatermelonsCount >= AppModel.LevelModel.Metadata.WatermelonsCount
            );
        }

        FinishTargetsInit();
    }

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
