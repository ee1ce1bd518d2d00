/*
 * Manages the player's money. Price and payment tables are loaded from an XML resource once. Money
 * is added from purchases, level wins and social rewards, and spent on items and level unlocks
 * through GameDbController. Every balance change is followed by OnMoneyUpdated, which raises
 * UpdateMoneyAction for listeners. Item prices come from per-item tables of count to price, with
 * two ways to price counts that a table lacks.
 */
using System;
using System.Linq;
using UnityEngine;

public static class MoneyService
{
    public const int StartMoney = 30;
    public const int SocialConnectedMoney = 25;
    public const int NewFriendsSocialMoney = 10;
    public const string BonusLifesInappId = "com.zenverex.runes.bonus_life";
    public const string InfinityLifesInappId = "com.zenverex.runes.infinite_lives";
    
    public static event Action UpdateMoneyAction;

    public enum PriceCalcMode
    {
        FirstXCount,
        LastAvailablePrice
    }
    
    private static MoneyMeta _meta;

    static MoneyService()
    {
        _meta = MoneyXMLParser.ReadMetaFile("Xml/MoneyMobile");
    }

    /// <summary>
    /// An exception from a listener is logged and not rethrown, so the caller's money change still
    /// completes. As with any multicast delegate, listeners after the throwing one are not called.
    /// </summary>
    public static void OnMoneyUpdated()
    {
        try
        {
            if (UpdateMoneyAction != null)
            {
                UpdateMoneyAction();
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
    
    /// <summary>
    /// Maps the set to a package id through PriceList and returns the first payment with that id,
    /// or null.
    /// </summary>
    public static InappMeta GetInapMeta(MoneySet set)
    {
        var priceInfo = PriceList.GetMoneyInfo(set);
        return _meta.Payments.Find(meta => meta.Id == priceInfo.Package);
    }
    
    public static void AddMoney(int count)
    {
        GameDbController.Instance.AddMoney(count);
        OnMoneyUpdated();
    }

    public static void PurchaseMoney(MoneySet set)
    {
        var inappMeta = GetInapMeta(set);
        
        // The purchase is tied to the current level only in the game scene or while PopupTargets
        // is shown; otherwise -1 is reported.
        var moneyInLevel = Application.loadedLevelName == GUIStarter.GameSceneName || WindowManager.Instance.IsWidgedShowed<PopupTargets>()
            ? GameplaySettings.Level
            : -1;
        Statistic.MoneyPurchashed(inappMeta.Amount + inappMeta.BonusAmount, moneyInLevel);
        
        GameDbController.Instance.AddMoney(inappMeta.Amount + inappMeta.BonusAmount);
        AdManager.DisableAd();
        OnMoneyUpdated();
    }
    
    /// <summary>
    /// Returns the prices, meaning the dictionary values, of the item's table in enumeration order,
    /// or an empty array for an unknown id.
    /// </summary>
    public static int[] GetItemsAmountsForBuy(string itemId)
    {
        if (!_meta.Purchases.ContainsKey(itemId))
        {
            return new int[0];
        }
        
        return _meta.Purchases[itemId].ItemsPrices.Select(pair => pair.Value).ToArray();
    }
    
    /// <summary>
    /// Unknown ids cost 0, and known ids need a price for count 1. An exact count entry wins.
    /// Otherwise LastAvailablePrice returns the price of the largest count in the table, and
    /// FirstXCount multiplies the single-item price. Example with {1: 10, 5: 40}: count 5 gives 40,
    /// while count 3 gives 30 under FirstXCount and 40 under LastAvailablePrice.
    /// </summary>
    public static int GetPrice(string itemId, int count = 1, PriceCalcMode calcMode = PriceCalcMode.FirstXCount)
    {
        if (!_meta.Purchases.ContainsKey(itemId))
        {
            return 0;
        }
        
        PriceMeta meta = _meta.Purchases[itemId];

        int price = meta.ItemsPrices[1];
        if (count == 1)
        {
            return price;
        }
        
        if (meta.ItemsPrices.ContainsKey(count))
        {
            return meta.ItemsPrices[count];
        }

        if (calcMode == PriceCalcMode.LastAvailablePrice)
        {
            var lastAvailableItemCount = 1;
            foreach (var itemCount in meta.ItemsPrices.Keys)
            {
                if (itemCount > lastAvailableItemCount)
                {
                    lastAvailableItemCount = itemCount;
                }
            }

            return (int)meta.ItemsPrices[lastAvailableItemCount];
        }

        return price*count;
    }
    
    public static bool BuyItem(string itemId, int count = 1)
    {
        if (!_meta.Purchases.ContainsKey(itemId))
        {
            return false;
        }
        
		// Bonus moves use LastAvailablePrice; every other type is priced per unit beyond its
		// table.
		PriceCalcMode calcMode = _meta.Purchases[itemId].Type == PriceMeta.ItemType.BonusMoves ? PriceCalcMode.LastAvailablePrice : PriceCalcMode.FirstXCount;
		int price = GetPrice(itemId, count, calcMode);
		var buyStatus = GameDbController.Instance.SpendMoney(price);
		if (buyStatus)
		{
			// Lives are capped at LifesMax and flagged for a forced sync, while the Action and
			// BonusMoves types only spend money here.
			switch (_meta.Purchases[itemId].Type)
			{
				case PriceMeta.ItemType.Lifes:
				    PlayerLifes.Lifes = Mathf.Min(PlayerLifes.LifesMax, PlayerLifes.Lifes + count);
                    PlayerPrefs.SetInt("NeedForceLifesSyncKey", 1);
					break;
				case PriceMeta.ItemType.Inventory:
					GameDbController.Instance.AddToInventory(itemId, count);
					break;
			}
		}
		
        // The update event fires whether or not the purchase went through.
        OnMoneyUpdated();
        return buyStatus;
    }
    
    public static bool UnlockLevelByMoney(int levelId, bool isBonusLevel = false)
    {
        var lockMeta = GameMapMetaManager.Instance.GetLockMeta(levelId);
        // A level without lock meta unlocks for free.
        var unlockCost = lockMeta != null ? lockMeta.UnlockCost : 0;
        var status = GameDbController.Instance.SpendMoney(unlockCost);
        if (status)
        {
            // A normal level stores an entry for the next level id. A bonus level stores its own
            // id with both flags set to true.
            GameDbController.Instance.UpdateLevelInfo(new LevelInfo(levelId + (isBonusLevel ? 0 : 1), 0, 0, isBonusLevel, isBonusLevel, 0));
            
        }
        OnMoneyUpdated();
        
        return status;
    }

    public static int GetMoneyAmoutForLevelFinishing(int levelId, int starsCount, int bonusItemsCreated = 0)
    {
        int awardCount = 0;
        
        // Star counts other than 1 to 3 add no base money. Example: 2 stars with 3 end bonuses
        // give BaseWinLevelMoney2Star + 3 * WinMoneyForEachEndBonus.
        switch (starsCount)
        {
            case 3:
                awardCount += _meta.BaseWinLevelMoney3Star;
                break;
            case 2:
                awardCount += _meta.BaseWinLevelMoney2Star;
                break;
            case 1:
                awardCount += _meta.BaseWinLevelMoney1Star;
                break;
        }

        awardCount += bonusItemsCreated*_meta.WinMoneyForEachEndBonus;
        
        return awardCount;
    }
    
    public static void AddLevelFinishingMoney(int levelId, int starsCount, int bonusItemsCreated = 0)
    {
        var moneyCount = GetMoneyAmoutForLevelFinishing(levelId, starsCount, bonusItemsCreated);
        GameDbController.Instance.AddMoney(moneyCount);
        OnMoneyUpdated();
    }

    public static bool AddSocialMoney()
    {
        // This is a one-time reward: the flag is set after the money is granted, so later calls
        // return false.
        if (GameplaySettings.IsSocialGoldGained)
        {
            return false;
        }
        
        GameDbController.Instance.AddMoney(SocialConnectedMoney);
        OnMoneyUpdated();
        GameplaySettings.IsSocialGoldGained = true;
        return true;
    }

    public static bool AddMoneyForNewFriends(int friendsCount)
    {
        // Example: 3 new friends give 3 * 10 = 30 money, and zero or negative counts grant
        // nothing.
        if (friendsCount <= 0)
        {
            return false;
        }
        
        GameDbController.Instance.AddMoney(NewFriendsSocialMoney * friendsCount);
        OnMoneyUpdated();
        return true;
    }
}
