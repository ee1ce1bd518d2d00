/*
 * Shows the pre-level popup with earned stars, level targets and four booster toggles, and on
 * close either starts the level or returns to the start scene. Play sets a flag that Close reads
 * after base.Close and ClearLevelTargets. When the flag is set, active boosters are taken from the
 * inventory into the level model, statistics are logged and the game scene loads with a preloader.
 * Without it, the start scene loads only if the game scene is the current one. Show resets the
 * flag, so each opening starts as not playing.
 */
using System;
using UnityEngine;

public class PopupTargets : PopupRecord 
{
	private UIToggle[] _stars;
	private PartBonus[] _bonuses;

    private bool _isPlay;

	protected override void Init ()
	{
		base.Init ();
		_stars = Body.transform.Find ("Body").Find ("Background").GetComponentsInChildren <UIToggle> ();
		CreateGroup <PartBonus> (4);
		_bonuses = Body.GetComponentsInChildren <PartBonus> ();
	}

	public override void Show ()
	{
		base.Show ();
        _isPlay = false;
        var levelInfo = GameDbController.Instance.GetLevelInfo(GameplaySettings.Level);
        foreach (var star in _stars) 
        {
            // Star toggles are named by index, so a level with 2 stars turns on the stars named 0
            // and 1.
            star.value = int.Parse(star.name) < levelInfo.StarsCount;
        }

        // If the level model can't be set up, Show stops here and leaves the targets, boosters and
        // invite button as they were.
        if (!LevelDataLoader.SetupLevelModel(GameplaySettings.Level, false))
            return;

        CreateTargets();
		SetupLevelTargets (false);
	    foreach (var bonus in _bonuses)
	    {
            // Each booster part is named by its numeric slot, and that number is passed to
            // ChangeBonus.
            bonus.ChangeBonus(int.Parse(bonus.name));
	    }
	    Statistic.FirstTimeWindowOpened("PopupTargets");
        // Invite is offered only to a logged-in player whose friend record count for this level is
        // zero.
        Buttons ["FBInvite"].gameObject.SetActive (FBSocialNetwork.Instance.IsLoggedIn && _friendsRecordsCount == 0);
    }

	protected override void Translate (IEvent @event = null)
	{
        // Bonus levels use their own title key and bonus number; other levels show the level
        // index.
        Labels ["LevelName"].text =
			Translator.Translate((GameMapMetaManager.Instance.LevelIsBonus(GameplaySettings.Level) ? "targetsPopupBonusName" : "targetsPopupName"))
			+ " " + (GameMapMetaManager.Instance.LevelIsBonus(GameplaySettings.Level) ? GameMapMetaManager.Instance.GetBonusLevelNumber(GameplaySettings.Level) : GameplaySettings.Level) + "";
			
		Labels ["Play"].text = Translator.Translate ("targetsBtnPlay");
		Labels ["TaskLabel"].text = Translator.Translate ("targetsTask");
		Labels ["BoosterLabel"].text = Translator.Translate ("targetsBooster");
		Labels ["FBLabel"].text = Translator.Translate ("fbBtnConnect");

		Labels ["InviteLabel"].text = Translator.Translate ("fbBtnInvite");
		Labels ["InvLablelDesc"].text = Translator.Translate ("fbBtnInviteDesc");
	}

	protected override void Close ()
	{
		base.Close ();
        ClearLevelTargets();

	    if (_isPlay)
        {
            LoadGameScene();
        }
	    else
	    {
            LoadStartScene();
        }
    }

    private void LoadGameScene()
    {
        // Boosters are consumed into the level model before the scene load starts.
        AppModel.LevelModel.Bonuses = SetBonuses();

        Manager.ShowWidget<PopupPreloader>();
        // Bonus levels are never stored as the last played level.
        if (!GameMapMetaManager.Instance.LevelIsBonus(GameplaySettings.Level))
        {
            GameplaySettings.LastPlayedLevel = GameplaySettings.Level;
        }

        LoadScenesHelper.LoadSceneWithPreloader(GUIStarter.GameSceneName);
        // log booster usage
        Array.ForEach(_bonuses, bonus =>
        {
            // Logs each booster part whose IsActive is set, read separately from the inventory
            // result in SetBonuses.
            if (bonus.IsActive)
            {
                Statistic.BoosterUsed(bonus.Id, GameplaySettings.Level, CandyColorHelper.ActivePolicy.Name);
            }
        });
        Statistic.LevelStarted(GameplaySettings.Level, CandyColorHelper.ActivePolicy.Name);             // log start level
    }

    private void LoadStartScene()
    {
        // Closing without Play from outside the game scene leaves the current scene in place.
        if (Application.loadedLevelName != GUIStarter.GameSceneName)
            return;

        LoadScenesHelper.LoadSceneWithPreloader(GUIStarter.StartSceneName);
    }

	protected override void OnClick ()
	{
		var button = UIButton.current.name;
		switch (button) 
        {
            case "Play":
                // The flag must be set before hiding, because Close reads it to pick the scene.
                _isPlay = true;
                Manager.HideWidget<PopupTargets>();
                Manager.HideWidget<WindowGame>();
                break;
            case "Close":
                Manager.HideWidget<PopupTargets>();
                Manager.HideWidget<WindowGame>();
                break;
            case "FBInvite":
                SocialNetwork.Get.ShowInviteFriendsDialog("https://fb.me/APP_LINK_ID", RemoteSettings.PostImageURL, b => { });
                Statistic.SocialInvitePressed();
                break;
            default:
                // Any other button goes to the shared social button handler.
                SocialButtons.OnClick();
	            break;
	    }
	}

	private ActivatedBonuses SetBonuses ()
	{
		var bonuses = new ActivatedBonuses ();
		foreach (var b in _bonuses) {
			// A booster takes effect only if its part is active and one unit is taken from the
			// inventory; booster1 and booster5 both set BonusResource, and unknown ids are
			// ignored.
			switch (b.Id) 
			{
				case "booster1":
				case "booster5":
					if (b.IsActive && GameDbController.Instance.GetFromInventory (b.Id, 1))
					{
						bonuses.BonusResource = true;
                        ActionsManager.LogAction("booster_used", 1);
                        ActionsManager.LogAction("booster_used_resource", 1);
					}
					break;
				case "booster7":
					if (b.IsActive && GameDbController.Instance.GetFromInventory (b.Id, 1))
					{
						bonuses.Twist = true;
                        ActionsManager.LogAction("booster_used", 1);
                        ActionsManager.LogAction("booster_used_twist", 1);
                    }
					break;
				case "booster3":
					if (b.IsActive && GameDbController.Instance.GetFromInventory (b.Id, 1))
					{
						bonuses.Cross = true;
                        ActionsManager.LogAction("booster_used", 1);
                        ActionsManager.LogAction("booster_used_exlosive", 1);
                    }
					break;
				case "booster4":
					if (b.IsActive && GameDbController.Instance.GetFromInventory (b.Id, 1))
					{
						bonuses.Jocker = true;
                        ActionsManager.LogAction("booster_used", 1);
                        ActionsManager.LogAction("booster_used_jocker", 1);
                    }
					break;
			}
		}

		return bonuses;
	}
}
