/// <summary>
/// A one-button message box whose text comes from the static MessageKey; callers set that key
/// before showing it.
/// </summary>
public class PopupMessage : BasePopup
{
    public static string MessageKey = "";

    protected override void Translate(IEvent @event = null)
    {
        Labels["Message"].text = Translator.Translate(MessageKey);
        Labels["Yes"].text = Translator.Translate("adFailBtnOk");
    }

    protected override void OnClick()
    {
        switch (UIButton.current.name)
        {
            case "Yes":
                Manager.HideWidget<PopupMessage>();
                break;
        }
    }
}
