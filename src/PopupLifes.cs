/*
 * Builds the popup for buying back missing lives. Show fills in the price and the count for the
 * gap between maximum and current lives, and starts the social buttons. It also subscribes to
 * their authorization event and then applies the current login state at once. The login state
 * decides whether the friend-request button or the connect buttons are shown. Hide and Destroy
 * undo that subscription and stop the social buttons. OnClick routes each button to a purchase,
 * another popup or the social-button handler.
 */
using UnityEngine;

public class PopupLifes : BasePopup
{
    private UIGrid _grid;
    private GameObject _socialBtns;
    protected override void Init()
    {
        base.Init();
        _grid = Body.GetComponentInChildren<UIGrid>();
        // Holds the parent of the FB button, so the whole group of connect buttons can be toggled
        // as one object.
        _socialBtns = Buttons["FB"].transform.parent.gameObject;
    }

    #region BasePopup Members

    public override void Show()
    {
        base.Show();
        // The price is asked for only the missing lives. For example, with LifesMax 5 and Lifes 2
        // that is 3 lives, and the amount label shows "x3".
        Labels["Price"].text = MoneyService.GetPrice("life",
            PlayerLifes.LifesMax - PlayerLifes.Lifes,
            MoneyService.PriceCalcMode.FirstXCount).ToString();
        Labels["Amount"].text = "x" + (PlayerLifes.LifesMax - PlayerLifes.Lifes);

        SocialButtons.Start(Buttons);
        // Each Show adds this handler, so Hide or Destroy must remove it before the next Show.
        SocialButtons.AuthorizationCompleted += AuthorizationCompleted;

        // Called by hand so the buttons match the current login state without waiting for an
        // authorization to finish.
        AuthorizationCompleted(true);

        Buttons["MoreLives"].gameObject.SetActive(GameplaySettingsProvider.Instnace.Metadata.Gameplay.ShopBonusLifesAvalilable);
    }

    private void AuthorizationCompleted(bool isCorrect)
    {
        // When logged in, the request button is shown and the connect group is hidden; otherwise
        // the reverse. Only the visible one plays its animation.
        Buttons["Request"].gameObject.SetActive(SocialNetwork.Get.IsLoggedIn);
        _socialBtns.SetActive(!SocialNetwork.Get.IsLoggedIn);

        if (SocialNetwork.Get.IsLoggedIn)
            Buttons["Request"].GetComponent<GuiAnimation>().Play();
        else
            _socialBtns.GetComponent<GuiAnimation>().Play();

        // The grid is laid out again because its set of active children has just changed.
        _grid.Reposition();
    }

    protected override void Translate(IEvent @event = null)
    {
        Labels["PopupName"].text = Translator.Translate("lifesPopupName");
        Labels["Description"].text = Translator.Translate("lifesPopupDescription");
        Labels["Request"].text = Translator.Translate("lifesBtnRequest");
        Labels["MoreLivesLbl"].text = Translator.Translate("lifesBtnMoreLives");
    }

    public override void Hide()
    {
        SocialButtons.AuthorizationCompleted -= AuthorizationCompleted;
        SocialButtons.Stop();
        base.Hide();
    }

    public override void Destroy()
    {
        SocialButtons.AuthorizationCompleted -= AuthorizationCompleted;
        SocialButtons.Stop();
        base.Destroy();
    }

    protected override void OnClick()
    {
        switch (UIButton.current.name)
        {
            case "Close":
                Manager.HideWidget<PopupLifes>();
                break;

            case "Inapp":
                // Buys the same missing-lives count the price label showed. If the purchase
                // returns false, the money popup opens on top and this popup stays open.
                if (!MoneyService.BuyItem("life", PlayerLifes.LifesMax - PlayerLifes.Lifes))
                    Manager.ShowWidget<PopupMoney>();
                else
                    Manager.HideWidget<PopupLifes>();
                break;

            case "Request":
                Manager.ShowWidget<PopupRequest>();
                break;

            case "MoreLives":
                Manager.HideWidget<PopupLifes>();
                Manager.ShowWidget<PopupBonusLifes>();
                break;

            default:
				// Button names not matched above are passed to the social-button logic.
				SocialButtons.OnClick();
                break;
        }
    }

    #endregion
}
