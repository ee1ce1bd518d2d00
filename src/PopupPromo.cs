/// <summary>
/// Reads a promo code from an input field and sends it for activation while a preloader is shown.
/// Failures are shown through PopupMessage.
/// </summary>
public class PopupPromo : BasePopup
{
    /// <summary>
    /// The translated placeholder text, kept so an untouched input can be told apart from a typed
    /// code.
    /// </summary>
    private string defaultInputValue = "";

    protected override void Translate(IEvent @event = null)
    {
        Labels["Message"].text = Translator.Translate("promoPopupMsg");
        Labels["Yes"].text = Translator.Translate("adFailBtnOk");
        Labels["Cancel"].text = Translator.Translate("btnCancel");
        defaultInputValue = Translator.Translate("promoInputLabelMsg");
        Labels["InputLabel"].text = defaultInputValue;
    }

    public override void Show()
    {
        base.Show();
        Body.GetComponentInChildren<UIInput>().isSelected = true;
    }

    protected override void OnClick()
    {
        switch (UIButton.current.name)
        {
            case "Yes":
                string promoCodeName = Labels["InputLabel"].text;
                // If the label still shows the placeholder, an empty code is sent.
                if (promoCodeName == defaultInputValue)
                    promoCodeName = "";

                Manager.ShowWidget<PopupPreloader>();
                // Spaces are removed and the code is lowercased, e.g. "Ab Cd" becomes "abcd".
                PromoCodesService.ActivatePromoCode(promoCodeName.Replace(" ", "").ToLower(), delegate(PromoCodesService.PromoCodeStatus status)
                {
                    Manager.HideWidget<PopupPreloader>();
                    Manager.HideWidget<PopupPromo>();
                    if (status != PromoCodesService.PromoCodeStatus.ActivatedSuccessfully)
                    {
                        // The name of the failure status is used as the message translation key.
                        PopupMessage.MessageKey = status.ToString();
                        Manager.ShowWidget<PopupMessage>();
                    }
                });
                break;

            case "Cancel":
                Manager.HideWidget<PopupPromo>();
                break;
        }
    }
}
