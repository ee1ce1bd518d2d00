/*
 * Popup holding five PartDaily entries created at Init; its Close button hides it.
 */
using UnityEngine;

public class PopupDaily : BasePopup
{
    protected override void Init()
    {
        base.Init();
        CreateGroup<PartDaily>(5);
    }

    protected override void OnClick()
    {
        switch (UIButton.current.name)
        {
            case "Close":
                this.Manager.HideWidget<PopupDaily>();
                break;
        }
    }
}
