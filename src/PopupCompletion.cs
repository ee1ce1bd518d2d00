/// <summary>
/// Self-closing completion popup that logs its first opening. On close, it shows PopupAwards when
/// the level grants a bonus for the stars earned, with PopupWin set as the awards' OnClose
/// callback; otherwise PopupWin opens directly.
/// </summary>
public class PopupCompletion : PopupSelfClosing
{
    protected override void Translate(IEvent @event = null)
    {
        Labels["PopupName"].text = Translator.Translate("completionPopupName");
    }

    public override void Show()
    {
        base.Show();
        Statistic.FirstTimeWindowOpened("PopupCompletion");
    }

    protected override void Close()
    {
        if (AwardsService.HasBonusAfterLevel(GameplaySettings.Level, GameplaySettings.LastLevelInfo, AppModel.LevelModel.ResultInfo.Stars))
        {
            PopupAwards.OnClose = () => Manager.ShowWidget<PopupWin>();
                
            PopupAwards.MessageKey = "awardsPopupName";
            PopupAwards.AwardToShow = AwardsService.GetLevelWinAward(GameplaySettings.Level, GameplaySettings.LastLevelInfo, AppModel.LevelModel.ResultInfo.Stars);

            Manager.ShowWidget<PopupAwards>();
           
        }
        else
        {
            Manager.ShowWidget<PopupWin>();
        }

        base.Close();
    }

}
