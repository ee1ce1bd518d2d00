/*
 * Shows the coin packages for real-money purchase. Init counts the package slots from the grid's
 * children. Show fills each slot's price, amount and optional bonus, and records statistics. Each
 * Inapp button starts a store purchase through a preloader. A successful result credits the money
 * set mapped from the product id and closes the popup. A failed result is only reported to
 * statistics.
 */
using UnityEngine;

public class PopupMoney : BasePopup
{
    private int _inappsAmount;

    protected override void Init()
    {
        base.Init();
        // The number of grid children fixes how many Price, Amount and Bonus label sets SetLabels
        // expects.
        _inappsAmount = Body.GetComponentInChildren<UIGrid>().transform.childCount;
    }


    public override void Show()
    {
        base.Show();
        SetLabels();
        // Statistics are recorded on every Show, not only on the first one.
        Statistic.AddMoneyPressed();
        Statistic.FirstTimeWindowOpened("PopupMoney");
    }

    public override void Hide()
    {
        base.Hide();
    }

    protected void SetLabels()
    {
        for (int i = 0; i < _inappsAmount; i++)
        {
            // The first and last slots swap data and the middle slots stay as they are. With 4
            // slots, slot 0 shows set 3, slot 3 shows set 0, and slots 1 and 2 keep their own.
            int ind = i == 0 ? _inappsAmount - 1 : (i == _inappsAmount - 1 ? 0 : i);
            var inapp = MoneyService.GetInapMeta((MoneySet)ind);
            var priceInfo = PriceList.GetMoneyInfo((MoneySet)ind);
            // The price text comes from the in-app store for the set's package id.
            Labels["Price" + i].text = InAppManager.Instance.GetPrice(priceInfo.Package);
            Labels["Amount" + i].text = "x" + inapp.Amount;
            // Not every slot has a bonus label, so the key is checked before use.
            if (Labels.ContainsKey("Bonus" + i))
            {
                Labels["Bonus" + i].text = inapp.BonusAmount.ToString();
            }
        }
    }

    protected override void Translate(IEvent @event = null)
    {
        Labels["PopupName"].text = Translator.Translate("moneyPopupName");
        // The description key depends on whether ads are disabled.
        Labels["Description"].text = Translator.Translate(AdManager.AdIsDisabled() ? "moneyPopupDescription" : "moneyPopupDescriptionNoAd");
    }

    protected override void OnClick()
    {
        switch (UIButton.current.name)
        {
            case "Close":
                Manager.HideWidget<PopupMoney>();
                break;
            case "Inapp0":
                ByuMoneySet(MoneySet.coins4);
                break;
            case "Inapp1":
                ByuMoneySet(MoneySet.coins2);
                break;
            case "Inapp2":
                ByuMoneySet(MoneySet.coins3);
                break;
            case "Inapp3":
                ByuMoneySet(MoneySet.coins1);
                break;
        }
    }

    private void ByuMoneySet(MoneySet set)
    {
        MonetizationHelper.PurchaseItemWithPreloader(PriceList.GetMoneyInfo(set).Package, OnPurchaseComplete);
        Statistic.BuyMoneyPressed(MoneyService.GetInapMeta(set).TotalAmount);
    }

    private void OnPurchaseComplete(bool status, string productId)
    {
        Debug.Log("OnPurchaseComplete status = " + status + " productId = " + productId);
        if (status)
        {
            // The credited set is found from the product id the store returned, not from the
            // button that was pressed.
            MoneyService.PurchaseMoney(PriceList.GetMoneySet(productId));
            Manager.HideWidget<PopupMoney>();
        }
        else
        {
            Statistic.MoneyPurchasheNotValid(productId);
        }
    }
}
