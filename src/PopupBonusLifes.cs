/*
 * Offers two in-app purchases for lives and shows the store price of both products on Show. Buying
 * goes through MonetizationHelper with a preloader. OnPurchaseComplete then applies the product,
 * turns off ads and sends the user's items to the sync service.
 */
using UnityEngine;

public class PopupBonusLifes : BasePopup
{
	protected override void Init()
	{
		base.Init();
	}

	public override void Show()
	{
		base.Show();
		SetLabels();
	}

	protected void SetLabels()
	{
		Labels["Price1"].text = InAppManager.Instance.GetPrice("com.zenverex.runes.bonus_life");
		Labels["Price2"].text = InAppManager.Instance.GetPrice("com.zenverex.runes.infinite_lives");
	}

	protected override void Translate(IEvent @event = null)
	{
		Labels["PopupName"].text = Translator.Translate("bonusLifesPopupName");
		Labels["Description"].text = Translator.Translate("bonusLifesPopupDescription");
		Labels["Amount1"].text = Translator.Translate("bonusLifesPlus2MaxPaymentAmount");
		Labels["Amount2"].text = Translator.Translate("bonusLifesInfinityPaymentAmount");
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Destroy()
	{
		base.Destroy();
	}

	protected override void OnClick()
	{
		switch (UIButton.current.name)
		{
		case "Close":
			Manager.HideWidget<PopupBonusLifes>();
			break;
		case "Inapp1":
			MonetizationHelper.PurchaseItemWithPreloader("com.zenverex.runes.bonus_life", OnPurchaseComplete);
			break;
		case "Inapp2":
			MonetizationHelper.PurchaseItemWithPreloader("com.zenverex.runes.infinite_lives", OnPurchaseComplete);
			break;
		}
	}

	private void OnPurchaseComplete(bool status, string productId)
	{
		// A false status returns before anything changes.
		if (!status)
		{
			return;
		}
		// Runs for either product once the purchase has succeeded.
		AdManager.DisableAd();
		switch (productId)
		{
		case "com.zenverex.runes.bonus_life":
			// Two extra lives are added, then lives are refilled to LifesMax; the popup stays open
			// in this case.
			PlayerLifes.AppendExtraLifes(2);
			PlayerLifes.RestoreLifes(PlayerLifes.LifesMax);
			break;
		case "com.zenverex.runes.infinite_lives":
			// Infinite lives close the popup straight away.
			PlayerLifes.SetInfiniteLifes();
			Manager.HideWidget<PopupBonusLifes>();
			break;
		}
		SyncGameDynamoDBService.Instance.SendUserItems();
	}
}
