/*
 * Shows the popup for a locked map level, with the player's total stars against the stars the lock
 * needs, and the cost to unlock. Callers open it through ShowPopup, which stores a static
 * callback. A paid unlock runs that callback once before closing the popup.
 */
using System;
using UnityEngine;

public class PopupLock : BasePopup
{
    public override void Show()
    {
        base.Show();
        var lockMeta = GameMapMetaManager.Instance.GetLockMeta(GameplaySettings.Level);
        // Formatted as total over required, e.g. "12/20".
        Labels["Stars"].text = GameDbController.Instance.GetTotalStars() + "/" + lockMeta.StarsAmount;
        Labels["Price"].text = lockMeta.UnlockCost.ToString();
    }


    protected override void Translate(IEvent @event = null)
    {
        Labels["PopupName"].text = Translator.Translate("lockPopupName");
        Labels["Message"].text = Translator.Translate("lockMessage");
        Labels["Open"].text = Translator.Translate("lockBtnOpen");
    }

    protected override void OnClick()
    {
        switch (UIButton.current.name)
        {
            case "Close":
                Manager.HideWidget<PopupLock>();
                break;
            case "Open":
                // If the paid unlock fails, the money popup is shown and this popup stays open.
                // The callback is kept for a later try.
                if (!MoneyService.UnlockLevelByMoney(GameplaySettings.Level, GameMapMetaManager.Instance.LevelIsBonus(GameplaySettings.Level)))
                {
                    Manager.ShowWidget<PopupMoney>();
                    return;
                }
                Callback();
                // Cleared after use so a later unlock cannot run a stale callback.
                Callback = null;
                Manager.HideWidget<PopupLock>();
                break;
        }
    }

    /// <summary>
    /// Static, so only one pending callback exists at a time; ShowPopup overwrites any earlier one.
    /// </summary>
    private static Action Callback;

    public static void ShowPopup(Action callback)
    {
        Callback = callback;
        WindowManager.Instance.ShowWidget<PopupLock>();
    }
}
