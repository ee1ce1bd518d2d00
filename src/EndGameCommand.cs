/// <summary>
/// Command carrying final level statistics and total score; IsWin checks whether the stats report
/// GameState.Win.
/// </summary>
public class EndGameCommand : ICommand
{
    public LevelStats LevelStats;
    public int TotalScore;

    public EndGameCommand(LevelStats levelStats, int totalScore)
    {
        LevelStats = levelStats;
        TotalScore = totalScore;
    }

    public bool IsWin { get { return LevelStats.GameStatus == GameState.Win; } }
}
