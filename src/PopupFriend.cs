/// <summary>
/// Any of Send, Ok or Close hides this popup and opens PopupWin.
/// </summary>
public class PopupFriend : BasePopup
{
    protected override void OnClick()
    {
        switch (UIButton.current.name)
        {
            case "Send":
            case "Ok":
            case "Close":
                this.Manager.HideWidget<PopupFriend>();
                this.Manager.ShowWidget<PopupWin>();
                break;
        }
    }
}
