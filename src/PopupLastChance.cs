using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Offered when a level is about to be lost. The player can buy extra time or moves for coins or,
/// when a rewarded video is ready and not yet used in this level, watch it for a free booster.
/// Either success publishes an ApplyBoosterEvent and hides the popup. While the popup is open it
/// shows the targets with their current progress and a money label that updates live. Only the
/// Close button sets IsExit, which makes Close open PopupFail; back just hides the popup.
/// </summary>
public class PopupLastChance : BaseTargetPopup
{
	private bool IsExit;

	private UISprite _icon;

	private UISprite _iconShow;

	/// <summary>
	/// Stops repeated taps on Buy and Show while a purchase or video is in progress; it is cleared
	/// again on failure.
	/// </summary>
	private bool _usePressed;

	protected override void Init()
	{
		base.Init();
		Transform bodyTransform = Body.transform.Find("Body");
		GameObject panelObject = Body.transform.Find("Panel").gameObject;
		// Body and panel both start at this per-resolution point. The panel tweens back to its
		// layout position, while the body only gets a new start.
		Vector3 startPosition = ConstantsForResolution.MixingStartPosition[GUIResolution.ResolutionIndex];
		bodyTransform.GetComponent<TweenPosition>().from = startPosition;
		TweenPosition panelTween = panelObject.GetComponent<TweenPosition>();
		panelTween.to = panelObject.transform.localPosition;
		Vector3 panelFrom = (panelTween.from = startPosition);
		panelObject.transform.localPosition = panelFrom;
		bodyTransform.localPosition = panelFrom;
		_icon = Buttons["Buy"].transform.Find("BtnIcon").GetComponentInChildren<UISprite>();
		_iconShow = Buttons["Show"].transform.Find("BtnIcon").GetComponentInChildren<UISprite>();
	}

	public override void Show()
	{
		base.Show();
		_usePressed = false;
		IsExit = false;
		CreateTargets();
		// The video is offered only if the ad is ready and the last chance has not been used in
		// this level; otherwise Message2 is shown in its place.
		bool canShowVideo = Advertisement.IsReady("rewardedVideo") && !AppModel.LevelModel.ResultInfo.CurrentLevelResult.LastChanceUsed;
		Buttons["Show"].gameObject.SetActive(canShowVideo);
		Labels["Message2"].gameObject.SetActive(!canShowVideo);
		// Sprite names are built from the level kind, for example BoosterIconTime and
		// BoosterIconTimeFree on a time-limited level.
		_icon.spriteName = "BoosterIcon" + (AppModel.LevelModel.Metadata.IsTimeLimitedLevel ? "Time" : "Moves");
		_icon.MakePixelPerfect();
		_iconShow.spriteName = "BoosterIcon" + (AppModel.LevelModel.Metadata.IsTimeLimitedLevel ? "Time" : "Moves") + "Free";
		_iconShow.MakePixelPerfect();
		SetupLevelTargets(true);
		Labels["AmountMoney"].text = GameDbController.Instance.GetMoney().ToString();
		MoneyService.UpdateMoneyAction += UpdateMoneyLabel;
		Statistic.FirstTimeWindowOpened("PopupLastChance");
		Debug.Log("Show AD is available " + canShowVideo);
	}

	protected override void Translate(IEvent @event = null)
	{
		Labels["ShowLabel"].text = Translator.Translate("lastButtonAd");
		Labels["Message2"].text = Translator.Translate("lastMessageAd");
		if (AppModel.LevelModel.Metadata.IsTimeLimitedLevel)
		{
			Labels["PopupName"].text = Translator.Translate("lastPopupNameTime");
			Labels["Message"].text = Translator.Translate("lastMessageTime");
			// booster25 is the time offer and booster26 the moves offer, the same ids that Buy
			// charges for.
			Labels["Cost"].text = MoneyService.GetPrice("booster25").ToString();
		}
		else
		{
			Labels["PopupName"].text = Translator.Translate("lastPopupNameMove");
			Labels["Message"].text = Translator.Translate("lastMessageMove");
			Labels["Cost"].text = MoneyService.GetPrice("booster26").ToString();
		}
	}

	protected override void Close()
	{
		MoneyService.UpdateMoneyAction -= UpdateMoneyLabel;
		base.Close();
		// Target objects are removed on every close, whatever the reason for closing.
		ClearLevelTargets();
		if (IsExit)
		{
			Manager.ShowWidget<PopupFail>();
		}
	}

	public override void Destroy()
	{
		MoneyService.UpdateMoneyAction -= UpdateMoneyLabel;
		base.Destroy();
	}

	protected override void OnClick()
	{
		switch (UIButton.current.name)
		{
		case "Money":
			Manager.ShowWidget<PopupMoney>();
			break;
		case "Close":
			IsExit = true;
			Manager.HideWidget<PopupLastChance>();
			break;
		case "Buy":
			if (!_usePressed)
			{
				_usePressed = true;
				// If the coins do not cover the price, the money popup opens and the guard is
				// cleared so that Buy can be pressed again.
				if (MoneyService.BuyItem(AppModel.LevelModel.Metadata.IsTimeLimitedLevel ? "booster25" : "booster26"))
				{
					EventsBus.Publish(new ApplyBoosterEvent(AppModel.LevelModel.Metadata.IsTimeLimitedLevel ? Boosters.Time : Boosters.Moves, null));
					Manager.HideWidget<PopupLastChance>();
					Statistic.LastChanceUsed(GameplaySettings.Level, CandyColorHelper.ActivePolicy.Name, isAdShow: false);
					ActionsManager.LogAction("level_last_chance_used", 1);
				}
				else
				{
					Manager.ShowWidget<PopupMoney>();
					_usePressed = false;
				}
			}
			break;
		case "Show":
			if (!_usePressed)
			{
				_usePressed = true;
				ShowOptions showOptions = new ShowOptions();
				showOptions.resultCallback = OnVideoAdShowed;
				Debug.Log("Show Rewarded AD!");
				Advertisement.Show("rewardedVideo", showOptions);
				// Usage is logged when the video starts, before its result is known.
				Statistic.LastChanceUsed(GameplaySettings.Level, CandyColorHelper.ActivePolicy.Name, isAdShow: true);
				ActionsManager.LogAction("level_last_chance_used", 1);
			}
			break;
		}
	}

	private void OnVideoAdShowed(ShowResult status)
	{
		// Only a finished video grants the booster, marked free from the ad. A skip or failure hides the
		// video button for this showing and shows a message.
		if (status == ShowResult.Finished)
		{
			EventsBus.Publish(new ApplyBoosterEvent(AppModel.LevelModel.Metadata.IsTimeLimitedLevel ? Boosters.Time : Boosters.Moves, null, default(Index2D?), isFreeFromAd: true));
			Manager.HideWidget<PopupLastChance>();
		}
		else
		{
			// Clearing the guard keeps Buy usable after the video fails.
			_usePressed = false;
			Buttons["Show"].gameObject.SetActive(false);
			Labels["Message2"].gameObject.SetActive(true);
			PopupMessage.MessageKey = "adFailMessage";
			Manager.ShowWidget<PopupMessage>();
		}
	}

	private void UpdateMoneyLabel()
	{
		Labels["AmountMoney"].text = GameDbController.Instance.GetMoney().ToString();
	}

	public override void OnBackAction()
	{
		Manager.HideWidget<PopupLastChance>();
	}
}
