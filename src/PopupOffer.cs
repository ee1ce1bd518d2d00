/*
 * Shows a time-limited starter offer. Init picks the offer package and hides one background
 * variant by A/B index when the offer has four or fewer awards. While the popup is shown, Update
 * runs on the manager's update event and shows a countdown, measured from the offer's first
 * opening. Buying grants the awards at once and closes the popup. Close then shows a chain of
 * award dialogs for what was granted.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class PopupOffer : BasePopup
{
    private string _package;
    /// <summary>
    /// Set only by a successful purchase. Close reads it to decide whether to show the award
    /// dialogs, and Show resets it.
    /// </summary>
    private bool _isComplete;

    private DateTime _firstOpenTime;
    protected override void Init()
    {
        base.Init();
        _package = AppModel.StartOffer.GetOfferPackage();

        if (AppModel.StartOffer.GetOfferAwards().Count <= 4)
        {
            Body.transform.Find("Body").Find("Background").Find(StartOfferABTest.ABIndex == 0 ? "Gold" : "Retake").gameObject.SetActive(false);
        }
    }

    public override void Show()
    {
        base.Show();
        _isComplete = false;
        _firstOpenTime = AppModel.StartOffer.FirstOpenTime;
        // Subscribed in Show and removed in Close, or when the timer runs out.
        Manager.OnUpdateEvent += Update;
    }

    private void Update()
    {
        // Remaining time is the offer length minus the time since first opening. For example, a
        // 2-day offer opened 27 hours ago has 21 hours left, shown as hours and minutes.
        TimeSpan time = StartOfferABTest.OfferTime - (DateTime.Now - _firstOpenTime);
        if(time.Days > 0)
        {
            Labels["TimeLabel"].text = time.Days + " " + Translator.Translate("offerDay") + " " + time.Hours + " " + Translator.Translate("offerHour");
        }else if (time.Hours > 0)
        {
            Labels["TimeLabel"].text = time.Hours + " " + Translator.Translate("offerHour") + " " + time.Minutes + " " + Translator.Translate("offerMin");
        }
        else if (time.TotalSeconds > 0)
        {
            Labels["TimeLabel"].text = time.Minutes + " " + Translator.Translate("offerMin") + " " + time.Seconds + " " + Translator.Translate("offerSec");
        }
        else
        {
            // When time is up, the offer-ended event is published and this handler unsubscribes,
            // so it fires once.
            EventsBus.Publish(new BuyOfferEvent());
            Manager.OnUpdateEvent -= Update;
            Labels["TimeLabel"].text = Translator.Translate("offerTimeOff");
        }
    }

    protected override void Translate(IEvent @event = null)
    {
        Labels["PopupName"].text = Translator.Translate("offerPopupName");
        Labels["SaleLabel"].text = Translator.Translate("offerLabelSale");
        Labels["MessageLabel"].text = Translator.Translate("offerMessage");
        // The buy button shows the store price for the offer package after its text.
        Labels["BuyButton"].text = Translator.Translate("offerButtonBuy") + " " + InAppManager.Instance.GetPrice(_package);
    }

    protected override void Close()
    {
        Manager.OnUpdateEvent -= Update;
        base.Close();
        // Dialogs appear only after a completed purchase. They are only a display: the awards were
        // already applied in OnPurchaseComplete.
        if (!_isComplete) return;
        List<AwardMeta> awards = AppModel.StartOffer.GetOfferAwards();
        // Each dialog opens from the previous one's callback, so they show one after another: four
        // offer awards, then a 3-lives award.
        AwardsService.ApplyAwardWithDialog(awards[0], false, "awardsPopupName", () =>
        {
            AwardsService.ApplyAwardWithDialog(awards[1], false, "awardsPopupName", () =>
            {
                AwardsService.ApplyAwardWithDialog(awards[2], false, "awardsPopupName", () =>
                {
                    AwardsService.ApplyAwardWithDialog(awards[3], false, "awardsPopupName", () =>
                    {
                        AwardsService.ApplyAwardWithDialog(new AwardMeta("lifes", 3, true), false, "awardsPopupName");
                    });
                });
            });
        });
    }

    protected override void OnClick()
    {
        switch (UIButton.current.name)
        {
            case "Close":
                Manager.HideWidget<PopupOffer>();
                break;
            case "Buy":
                MonetizationHelper.PurchaseItemWithPreloader(_package, OnPurchaseComplete);
                break;
        }
    }

    private void OnPurchaseComplete(bool status, string productId)
    {
        if (!status) return;
        AdManager.DisableAd();
        EventsBus.Publish(new BuyOfferEvent());
        // Awards are applied here without dialogs; Close shows them afterwards.
        foreach (var award in AppModel.StartOffer.GetOfferAwards())
        {
            AwardsService.ApplyAward(award, false);
        }
        // Adds 3 extra lives, then refills lives to the maximum.
        PlayerLifes.AppendExtraLifes(3);
        PlayerLifes.RestoreLifes(PlayerLifes.LifesMax);
        SyncGameDynamoDBService.Instance.SendUserItems();
        // Set before HideWidget so that Close can see the purchase finished.
        _isComplete = true;
        AppModel.StartOffer.SetOfferBuyed();
        Manager.HideWidget<PopupOffer>();
    }
}
