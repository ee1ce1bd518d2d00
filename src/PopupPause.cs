/*
 * Runs the in-level pause menu: resume, replay, exit to map, audio toggles and help. Replay and
 * exit each ask for confirmation through PopupExit first. A confirmed replay sets a flag that
 * Close reads to open the level targets popup, or opens the lives popup when no lives are left. A
 * confirmed exit records a loss and loads the start scene. The slice gesture closes the menu while
 * it is open.
 */
using UnityEngine;

public class PopupPause : BasePopup
{
    /// <summary>
    /// Reset on each Show. Set only by a confirmed replay, and read by Close.
    /// </summary>
    private bool _isReplay;
    private SliceControl _sliceControl;

    #region BasePopup Members

    protected override void Init()
    {
        base.Init();

        Transform body = Body.transform.Find("Body");
        // Uses the same resolution-based start position as the options menu.
        Vector3 resolution = ConstantsForResolution.OptionsStartPosition[GUIResolution.ResolutionIndex];
        _sliceControl = Body.GetComponentInChildren<SliceControl>();
        body.GetComponent<TweenPosition>().from = resolution;
        body.localPosition = resolution;
    }


    public override void Show()
    {
        base.Show();
        _isReplay = false;
        // The toggle values are inverted: a toggle set to true means that audio is off.
        Buttons["Music"].GetComponent<UIToggle>().value = !GameplaySettings.IsMusicOn;
        Buttons["Sound"].GetComponent<UIToggle>().value = !GameplaySettings.IsSoundOn;
    }

    protected override void Open()
    {
        base.Open();
        _sliceControl.OnSlice += OnSlice;
    }

    protected override void Translate(IEvent @event = null)
    {
        Labels["BackLabel"].text = Translator.Translate("pauseBtnBack");
        Labels["HelpLabel"].text = Translator.Translate("pauseBtnHelp");
        Labels["MapLabel"].text = Translator.Translate("pauseBtnHome");
        Labels["ReplayLabel"].text = Translator.Translate("pauseBtnReplay");
    }

    public override void Hide()
    {
        _sliceControl.OnSlice -= OnSlice;
        base.Hide();
    }
    protected override void Close()
    {
        base.Close();

        // Lives are checked again here, so a replay confirmed at zero lives opens the targets
        // popup only if lives were regained by the time the menu closes.
        if (_isReplay && PlayerLifes.Lifes > 0)
        {
            Manager.ShowWidget<PopupTargets>();
        }
    }

    public override void Destroy()
    {
        _sliceControl.OnSlice -= OnSlice;
        base.Destroy();
    }

    #endregion

    private void BackToMenu()
    {
        // Leaving the level counts as a loss for it before the start scene loads.
        GameDbController.Instance.IncrementLevelLooses(GameplaySettings.Level);
		LoadScenesHelper.LoadSceneWithPreloader(GUIStarter.StartSceneName);
    }

    protected override void OnClick()
    {
        string currentName = UIButton.current.name;

        switch (currentName)
        {
            case "Back":
                Manager.HideWidget<PopupPause>();
                break;

            case "Replay":
                PopupExit.Show(ConfirmType.Replay, OnReplay);
                break;

            case "Map":
                OnBackAction();
                break;

            case "Music":
                GameplaySettings.IsMusicOn = !GameplaySettings.IsMusicOn;
                break;
            case "Sound":
                GameplaySettings.IsSoundOn = !GameplaySettings.IsSoundOn;
                break;
            case "Help":
                Manager.ShowWidget<PopupHelp>();
                break;
        }
    }

    private void OnReplay()
    {
        _isReplay = true;
        // With no lives left, the lives popup opens and the pause menu stays. Otherwise the
        // restart counts as a loss, is logged, and the menu closes.
        if (PlayerLifes.Lifes == 0)
        {
            Manager.ShowWidget<PopupLifes>();
        }
        else
        {
            GameDbController.Instance.IncrementLevelLooses(GameplaySettings.Level);
            Statistic.LevelRestarted(GameplaySettings.Level, CandyColorHelper.ActivePolicy.Name);
            ActionsManager.LogAction("level_restarted", 1);
            Manager.HideWidget<PopupPause>();
        }
    }

    private void OnSlice()
    {
        Manager.HideWidget<PopupPause>();
    }

    public override void OnBackAction()
    {
        // The back action, also used by the Map button, asks to confirm before leaving.
        PopupExit.Show(ConfirmType.Exit, BackToMenu);
    }
}
