/*
 * Runs the options menu: music and sound toggles, help, promo code, social connect and progress
 * restore. Init places the panel at a resolution-based start position and finds the slice control.
 * Open subscribes to the slice event and Hide or Destroy unsubscribes, so a slice gesture closes
 * the menu only while it is open. Show starts the social buttons, which Hide and Destroy stop.
 * Restore needs a social login and shows its result through PopupMessage.
 */
using UnityEngine;

public class PopupOptions : BasePopup
{
    private SliceControl _sliceControl;

    protected override void Init()
    {
        base.Init();

        Transform body = Body.transform.Find("Body");
        Vector3 resolution = ConstantsForResolution.OptionsStartPosition[GUIResolution.ResolutionIndex];

        _sliceControl = Body.GetComponentInChildren<SliceControl>();

        body.GetComponent<TweenPosition>().from = resolution;
        body.localPosition = resolution;
    }

    public override void Show()
    {
        base.Show();
        SocialButtons.Start(Buttons);
        // The toggle values are inverted: a toggle set to true means that audio is off.
        Buttons["Music"].GetComponent<UIToggle>().value = !GameplaySettings.IsMusicOn;
        Buttons["Sound"].GetComponent<UIToggle>().value = !GameplaySettings.IsSoundOn;
    }

    protected override void Open()
    {
        base.Open();

        _sliceControl.OnSlice += OnSlice;
    }

    public override void Hide()
    {
        SocialButtons.Stop();

        _sliceControl.OnSlice -= OnSlice;
        base.Hide();
    }

    public override void Destroy()
    {
        SocialButtons.Stop();

        _sliceControl.OnSlice -= OnSlice;
        base.Destroy();
    }

    protected override void Translate(IEvent @event = null)
    {
        Labels["BackLabel"].text = Translator.Translate("optionsBtnBack");
        Labels["HelpLabel"].text = Translator.Translate("optionsBtnHelp");
        Labels["FBLabel"].text = Translator.Translate("fbBtnConnect");
        Labels["RestoreLabel"].text = Translator.Translate("optionsBtnRestore");
        Labels["PromoLabel"].text = Translator.Translate("optionsBtnPromo");

    }

    protected override void OnClick()
    {
        switch (UIButton.current.name)
        {
            case "Back":
                Manager.HideWidget<PopupOptions>();
                break;
            case "Help":
                Manager.ShowWidget<PopupHelp>();
                break;
            case "Music":
                // The button only flips the stored setting; the toggle's own state changes with
                // the click.
                GameplaySettings.IsMusicOn = !GameplaySettings.IsMusicOn;
                break;
            case "Sound":
                GameplaySettings.IsSoundOn = !GameplaySettings.IsSoundOn;
                break;
            case "Promo":
                Manager.ShowWidget<PopupPromo>();
                break;
            case "Restore":
                // Without a social login, only a message asking the player to connect is shown.
                if(!SocialNetwork.Get.IsLoggedIn)
                {
                    PopupMessage.MessageKey = "fbConnectionReqMessage";
                    Manager.ShowWidget<PopupMessage>();
                    break;
                }
                
                Manager.ShowWidget<PopupPreloader>();
                SyncGameDynamoDBService.Instance.RestoreUserProgress((status) =>
                    {
                        // PopupMessage's Translate reads the static key, so the key is set before
                        // the popup is shown. The preloader is hidden first.
                        PopupMessage.MessageKey = status ? "restoreProgressSuccessMessage" : "restoreProgressFailedMessage";
                        Manager.HideWidget<PopupPreloader>();
                        Manager.ShowWidget<PopupMessage>();
                    });

                break;
            default:
                // Button names not matched above, such as the connect button, go to the
                // social-button logic.
                SocialButtons.OnClick();
                break;
        }
    }

    private void OnSlice()
    {
        Manager.HideWidget<PopupOptions>();
    }

    public override void OnBackAction()
    {
        Manager.HideWidget<PopupOptions>();
    }
}
