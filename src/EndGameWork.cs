/*
 * Stores the level result, with stars computed from the final score, then opens the matching
 * result popup. The work is done immediately.
 */
using UnityEngine;

public class EndGameWork : BaseFieldWork
{
    public EndGameWork(ICandyFieldView fieldView, EndGameCommand command) : base(fieldView, command)
    {
        _isDone = true;
        AppModel.LevelModel.ResultInfo = new LevelResultInfo(command.LevelStats, command.TotalScore, LevelStarsHelper.StarsFromScore(command.TotalScore, AppModel.LevelModel.Metadata.ScoreTargets));
        if (!command.IsWin)
        {
            // On a loss, the last-chance popup appears while uses are below the level's limit: 1
            // used of 2 shows it, and 2 of 2 shows the fail popup.
            if (command.LevelStats.LastChanceUsedTimes < AppModel.LevelModel.Metadata.BuyResourceTimes)
            {
                WindowManager.Instance.ShowWidget<PopupLastChance>();
            }
            else
            {
                WindowManager.Instance.ShowWidget<PopupFail>();
            }
        }
        else
        {
            EventsBus.Publish(new LevelFinishedEvent(command.TotalScore, AppModel.LevelModel.ResultInfo.Stars));
            WindowManager.Instance.ShowWidget<PopupCompletion>();
        }
    }
}
