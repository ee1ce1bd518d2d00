/*
 * Shows the win popup, which counts the level score up over about three seconds, lights each star
 * as its score target is passed and grants a life. A bottom block shows one offer at a time: a
 * paid tweet first, then disabling ads, then a connect button. It shows friend records once none
 * of these applies. The Close, Replay and Next buttons set flags or advance the level before
 * hiding. Close reads those flags to load the start scene, reopen the targets popup, or try the
 * rating prompt and fall back to the targets popup.
 */
using UnityEngine;

public class PopupWin : PopupRecord 
{
	private UIToggle [] _stars;

	private int _score;
	private float _tempScore;
	private const float ScoreTime = 3;
	private float _scoreStep;
    private bool _nextAvailable;
    private bool _nextEnabled;
    private ScoreAnimation _scoreAnimation;
    private GameObject _nextIcon;

    private bool _isClose;
	private bool _isReplay;

    //ads and twitter
    private bool _isAdReady;
    private bool _isTweetReady;

    private RatingABTest _rating;

	protected override void Init ()
	{
		base.Init ();
	    _rating = new RatingABTest();
        _stars = Body.transform.Find("Body").Find("Background").GetComponentsInChildren<UIToggle>();
        _scoreAnimation = Body.GetComponentInChildren<ScoreAnimation>();
	    _nextIcon = Buttons["Next"].transform.Find("BtnBody").Find("NextIcon").gameObject;
	}

    public override void Show ()
    {
        // Next continues only from a regular level whose following level has stored info.
        _nextEnabled = !GameMapMetaManager.Instance.LevelIsBonus(GameplaySettings.Level) 
            && GameDbController.Instance.GetLevelInfo(GameplaySettings.Level + 1) != null;

	    _isTweetReady = GameTwitterManager.IsPaidTweetAvailable();
        _isAdReady = AdManager.IsAdReady();
        // Friend records stay hidden while a tweet or ad offer is pending;
        // UpdateBottomButtonsBlock turns them back on later.
        if (_isTweetReady || _isAdReady)
	    {
	        _showFriends = false;
	    }
		base.Show ();
		PlayerLifes.Lifes++;
	    _isReplay = _isClose = false;
        _nextAvailable = true;
        _nextIcon.SetActive(_nextEnabled);
		_tempScore = 0;
		// Score per unscaled second, so the count finishes after ScoreTime: a total of 9000
		// advances 3000 per second.
		_scoreStep = AppModel.LevelModel.ResultInfo.TotalScore / ScoreTime;
		Labels ["Score"].text = "0";
        foreach (var star in _stars)
        {
            star.value = false;
        }

	    LevelInfo levelInfo = GameDbController.Instance.GetLevelInfo(GameplaySettings.Level);
	    // The loss count sent to statistics is 0 when the level has no stored info.
	    int alreadyTryDone = levelInfo == null ? 0 : levelInfo.LooseCount;
        Statistic.LevelFinished(GameplaySettings.Level, Mathf.RoundToInt(Time.time - AppModel.LevelModel.StartLevelTime), AppModel.LevelModel.ResultInfo.CurrentLevelResult.CandyMoves, alreadyTryDone, AppModel.LevelModel.ResultInfo.TotalScore, AppModel.LevelModel.ResultInfo.Stars, CandyColorHelper.ActivePolicy.Name);
        Statistic.FirstTimeWindowOpened("PopupWin");
        UpdateBottomButtonsBlock();
        // While an ad is offered, a money update clears the offer and refreshes the buttons; Close
        // and Destroy both unsubscribe.
        if (_isAdReady)
        {
            MoneyService.UpdateMoneyAction += MoneyServiceOnUpdateMoneyAction;
        }
	    if (_isTweetReady)
        {
            Labels["GoldLabel"].text = "+" + GameTwitterManager.MoneyForPaidTweet;
        }
    }

    private void MoneyServiceOnUpdateMoneyAction()
    {
        _isAdReady = false;
        UpdateBottomButtonsBlock();
    }

    private void OnTweetSended(bool status)
    {
        if (status)
        {
            AwardsService.ApplyAwardWithDialog(new AwardMeta("money", GameTwitterManager.MoneyForPaidTweet, false), false, "awardsPopupName");
            GameTwitterManager.UpdatePaidTweeterSendDate();
            _isTweetReady = false;
            UpdateBottomButtonsBlock();
            ActionsManager.LogAction("tweet_sended", 1);
        }
    }

    private void UpdateBottomButtonsBlock()
    {
        // At most one of the three offer buttons is shown, in the order tweet, no-ads, connect.
        Buttons["Tweet"].gameObject.SetActive(_isTweetReady);
        Buttons["NoAds"].gameObject.SetActive(!_isTweetReady && _isAdReady);
        Buttons["FB"].gameObject.SetActive(!_isTweetReady && !_isAdReady && !SocialNetwork.Get.IsLoggedIn);
        // Friend records are turned on only once, when no offer is left and the player is logged
        // in.
        if (!_showFriends && !_isTweetReady && !_isAdReady && SocialNetwork.Get.IsLoggedIn)
        {
            _showFriends = true;
            UpdateRecord();
        }
    }

    protected override void Open()
    {
        base.Open();
        GUISoundManager.PlayFinishLevelEffect();
        GUISoundManager.PlayscorecardEffect();
        // From here Result runs every frame until the full score is shown.
        Manager.OnUpdateEvent += Result;
        _scoreAnimation.Play();
        if (_isAdReady)
        {
            Debug.Log("Show Win AD");
            AdManager.ShowAd();
        }
    }

    protected override void Translate (IEvent @event = null) 
	{
		Labels ["LevelName"].text = Translator.Translate(GameMapMetaManager.Instance.LevelIsBonus(GameplaySettings.Level) ? "winPopupBonusName" : "winPopupName") + " " + (GameMapMetaManager.Instance.LevelIsBonus(GameplaySettings.Level) ? GameMapMetaManager.Instance.GetBonusLevelNumber(GameplaySettings.Level) : GameplaySettings.Level);
		Labels ["ScoreLabel"].text = Translator.Translate ("winScore");
		// With Next enabled, the menu label is left empty.
		Labels ["MenuLabel"].text = _nextEnabled ? "" : Translator.Translate ("winBtnMenu");
	    Labels["FBLabel"].text = Translator.Translate("fbBtnConnect");
        Labels["ADLabel"].text = Translator.Translate("adDisableBtn");
        Labels["TweeterLabel"].text = Translator.Translate("sendTweetBtn");
	}

	protected override void Close ()
	{
	    Manager.OnUpdateEvent -= Result;
	    MoneyService.UpdateMoneyAction -= MoneyServiceOnUpdateMoneyAction;
        base.Close ();
	    
	    // When neither flag is set, Next has already advanced the level; the rating prompt gets a
	    // chance, and the targets popup opens when it returns false.
	    if (_isClose)
        {
	        LoadScenesHelper.LoadSceneWithPreloader(GUIStarter.StartSceneName);
        }
        else if (_isReplay)
        {
            Manager.ShowWidget<PopupTargets>();
        }
	    else
        {
            if (!_rating.Show())
                Manager.ShowWidget<PopupTargets>();
        }
	}

	protected override void OnClick ()
	{
        var target = UIButton.current;
		switch (target.name) {
		case "Close":
		    _isClose = true;
			Manager.HideWidget<PopupWin>();
		    Manager.HideWidget<WindowGame>();
			break;
		case "Replay":
            _isReplay = true;
		    ActionsManager.LogAction("level_restarted", 1);
		    Manager.HideWidget<PopupWin>();
			break;
		case "Next":
			if (!_nextEnabled)
			{
			    _isClose = true;
				Manager.HideWidget<PopupWin>();
				Manager.HideWidget<WindowGame>();
				break;
			}

			// If there is no level data for the last unlocked level, a message is shown and the
			// popup stays open.
			if (!LevelDataLoader.IsHaveLevel (GameDbController.Instance.GetLastUnlockedLevelIndex (), false)) {
				PopupMessage.MessageKey = "gui_message_box_message_no_more_levels";
				WindowManager.Instance.ShowWidget<PopupMessage>();
				break;
			}

			// _nextAvailable stops repeated clicks from advancing the level more than once; Show
			// resets it for each opening.
			if (_nextAvailable) {
                GameplaySettings.Level++;
				Manager.HideWidget<PopupWin>();
                _nextAvailable = false;
			}
			break;
        case "NoAds":
            Manager.ShowWidget<PopupMoney>();
	        break;
        case "Tweet":
            break; 
        default:
            SocialButtons.OnClick();
	        break;
	    }
	}

    public override void Destroy()
    {
        // Unsubscribes here as well, for a popup that is destroyed without going through Close.
        Manager.OnUpdateEvent -= Result;
        MoneyService.UpdateMoneyAction -= MoneyServiceOnUpdateMoneyAction;
        base.Destroy();
    }

    private void Result ()
	{
		// With a total score of 0, the first call writes the final score and stops without
		// lighting any star.
		if (_tempScore < AppModel.LevelModel.ResultInfo.TotalScore) {
			_tempScore += _scoreStep * Time.unscaledDeltaTime;
		} else {
			Labels ["Score"].text = ScoreFormatting.Formatting (AppModel.LevelModel.ResultInfo.TotalScore);
			Manager.OnUpdateEvent -= Result;
			return;
		}

        foreach (var star in _stars)
        {
            int i = int.Parse(star.name);
            // Star names index ScoreTargets, and the !star.value check plays the sound once per
            // star as the count passes each target.
            if (_tempScore >= AppModel.LevelModel.Metadata.ScoreTargets[i] && !star.value)
            {
                star.value = true;
                GUISoundManager.PlayStarsScoreEffect();
            }
        }
	    Labels["Score"].text = ScoreFormatting.Formatting((int) _tempScore);
	}
}
