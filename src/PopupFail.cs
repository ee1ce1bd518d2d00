/*
 * Level-failed popup. Show records the loss in the loss counter and statistics, raises the bonus
 * time factor on time-limited levels, and shows the targets with their current progress. Close
 * either reopens the targets popup for a replay or loads the start scene, depending on _isReplay
 * as set by the clicked button.
 */
using UnityEngine;

public class PopupFail : PopupRecord
{
	private bool _isReplay;

	public override void Show()
	{
		base.Show();
		CreateTargets();
		_isReplay = false;
		GameDbController.Instance.IncrementLevelLooses(GameplaySettings.Level);
		if (AppModel.LevelModel.Metadata.IsTimeLimitedLevel)
		{
			TimeLevelsPrefs.IncreaseBonusTimeFactor(GameplaySettings.Level);
		}
		LevelInfo levelInfo = GameDbController.Instance.GetLevelInfo(GameplaySettings.Level);
		// The count is read after incrementing, so it includes this loss; when no level info is
		// stored it is 0.
		int value = ((levelInfo != null) ? levelInfo.LooseCount : 0);
		// Play time is sent as rounded seconds; for example, 125.6 − 20.2 = 105.4 gives 105.
		Statistic.LevelLoosed(GameplaySettings.Level, Mathf.RoundToInt(Time.time - AppModel.LevelModel.StartLevelTime), AppModel.LevelModel.ResultInfo.CurrentLevelResult.CandyMoves, value, CandyColorHelper.ActivePolicy.Name);
		SetupLevelTargets(true);
		Statistic.FirstTimeWindowOpened("PopupFail");
		ActionsManager.LogAction("level_loosed", 1);
	}

	protected override void Open()
	{
		base.Open();
		GUISoundManager.PlayGameLooseEffect();
	}

	protected override void Translate(IEvent @event = null)
	{
		Labels["LevelName"].text = ((!GameMapMetaManager.Instance.LevelIsBonus(GameplaySettings.Level)) ? (Translator.Translate("failPopupName") + " " + GameplaySettings.Level) : (Translator.Translate("failPopupBonusName") + " " + GameMapMetaManager.Instance.GetBonusLevelNumber(GameplaySettings.Level)));
		Labels["Message"].text = Translator.Translate("failMessage");
	}

	protected override void Close()
	{
		base.Close();
		ClearLevelTargets();
		if (_isReplay)
		{
			Manager.ShowWidget<PopupTargets>();
		}
		else
		{
			LoadScenesHelper.LoadSceneWithPreloader(GUIStarter.StartSceneName);
		}
	}

	protected override void OnClick()
	{
		switch (UIButton.current.name)
		{
		case "Close":
			Manager.HideWidget<PopupFail>();
			Manager.HideWidget<WindowGame>();
			break;
		case "Replay":
			// With no lives left, the lives popup opens and this popup stays, with _isReplay still
			// false.
			if (PlayerLifes.Lifes == 0)
			{
				Manager.ShowWidget<PopupLifes>();
				break;
			}
			// Set before hiding because Close reads it to choose between replaying and leaving.
			_isReplay = true;
			ActionsManager.LogAction("level_restarted", 1);
			Manager.HideWidget<PopupFail>();
			break;
		default:
			SocialButtons.OnClick();
			break;
		}
	}
}
