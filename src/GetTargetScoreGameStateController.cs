/// <summary>
/// Adds the score as the only extra target and declares a win only after the moves or time are used
/// up.
/// </summary>
public class GetTargetScoreGameStateController : BaseGameStateController
{
    public GetTargetScoreGameStateController(ILevelProvider levelProvider) : base(levelProvider)
    {
        _targets.Add(new Target(TargetType.Score, AppModel.LevelModel.Metadata.ScoreTargets[0]));

        FinishTargetsInit();
    }

    public override GameState ProcessGameState()
    {
        if (_levelProvider.LevelStats.GameStatus != GameState.Playing)
        {
            return _levelProvider.LevelStats.GameStatus;
        }

        // Without the score at that point, base.ProcessGameState sets Loose.
        if (NoGameResourceLeft && IsAllTargetsDone())
        {
            SetGameStateTo(GameState.Win);
        }

        return base.ProcessGameState();
    }
}
