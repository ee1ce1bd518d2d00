using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Xunit;

// Purchases, coins, ads, statistics and notifications through the game's own code and the stand-ins.
public class PurchaseTests
{
    private const string Coins1 = "com.zenverex.runes.coins1";

    // The started game, with the stand-ins' test switches off and their records empty.
    private static Player.Shell Boot()
    {
        GameDbController.Instance.CloseAll();
        StoreController.Paid = false;
        Advertisement.TestAd = null;
        Analytics.Sent.Clear();
        ELANManager.Scheduled.Clear();
        Player.Program.Boot();
        return new Player.Shell(TextWriter.Null);
    }

    private static string Label(string name)
    {
        return GameObject.Find(name).GetComponent<UILabel>().text;
    }

    private static IDictionary<string, object> Event(string name)
    {
        return Analytics.Sent.Last(e => e.Key == name).Value;
    }

    [Fact]
    public void Unpaid_coin_purchase_fails_and_leaves_the_coins()
    {
        TestWorld.Fresh();
        var shell = Boot();
        WindowManager.Instance.ShowWidget<PopupMoney>();
        EngineLoop.Run(1f);
        Assert.Equal("$0.01", Label("Price3"));
        shell.Execute("click Inapp3");
        Assert.Equal(30, GameDbController.Instance.GetMoney());
        Assert.False(WindowManager.Instance.IsWidgedShowed<PopupPreloader>());
        Assert.Equal(Coins1, Event("MONEY_PURCHASHE_FAILED")["product"]);
        Assert.False(AdManager.AdIsDisabled());
    }

    [Fact]
    public void Paid_coin_purchase_is_validated_credited_turns_ads_off_and_is_saved()
    {
        TestWorld.Fresh();
        var shell = Boot();
        WindowManager.Instance.ShowWidget<PopupMoney>();
        EngineLoop.Run(1f);
        StoreController.Paid = true;
        shell.Execute("click Inapp3");
        StoreController.Paid = false;
        Assert.Equal(130, GameDbController.Instance.GetMoney());
        Assert.True(AdManager.AdIsDisabled());
        Assert.False(WindowManager.Instance.IsWidgedShowed<PopupMoney>());
        Assert.Equal(100, Event("MONEY_PURCHASHED")["amount"]);
        GameDbController.Instance.CloseAll();
        PlayerPrefs.Reload();
        Assert.Equal(130, GameDbController.Instance.GetMoney());
        Assert.True(AdManager.AdIsDisabled());
    }

    [Fact]
    public void Lives_offers_add_two_to_the_maximum_and_make_lives_infinite_only_when_paid()
    {
        TestWorld.Fresh();
        var shell = Boot();
        WindowManager.Instance.ShowWidget<PopupBonusLifes>();
        EngineLoop.Run(1f);
        Assert.Equal("$0.01", Label("Price2"));
        shell.Execute("click Inapp1");
        Assert.Equal(5, PlayerLifes.LifesMax);
        StoreController.Paid = true;
        shell.Execute("click Inapp1");
        Assert.Equal(7, PlayerLifes.Lifes);
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupBonusLifes>());
        shell.Execute("click Inapp2");
        StoreController.Paid = false;
        Assert.True(PlayerLifes.IsLifesInfinite);
        Assert.False(WindowManager.Instance.IsWidgedShowed<PopupBonusLifes>());
        Assert.True(AdManager.AdIsDisabled());
    }

    [Fact]
    public void Receipt_not_issued_by_the_store_for_a_paid_purchase_is_refused()
    {
        TestWorld.Fresh();
        Boot();
        var answers = new List<bool>();
        Action<bool, string> listen = (ok, id) => answers.Add(ok);
        InAppManager.OnPurchase += listen;
        var forged = new Product(new ProductDefinition(Coins1, ProductType.Consumable)) { receipt = "{\"Payload\":\"{}\"}" };
        InAppManager.Instance.ProcessPurchase(new PurchaseEventArgs(forged));
        InAppManager.Instance.BuyProduct(Coins1);
        EngineLoop.Run(0.1f);
        StoreController.Paid = true;
        InAppManager.Instance.BuyProduct(Coins1);
        EngineLoop.Run(0.1f);
        StoreController.Paid = false;
        InAppManager.OnPurchase -= listen;
        Assert.Equal(new[] { false, false, true }, answers);

        // The Android validator of the validator factory: the issued receipt passes, an altered one does not.
        var issued = StoreController.Issued.Last();
        var results = new List<bool>();
        var validator = ValidatorFactory.GetValidator();
        validator.OnSuccess += item => results.Add(true);
        validator.OnError += item => results.Add(false);
        validator.Validate(Coins1, issued.Signature, issued.Json);
        validator.Validate(Coins1, issued.Signature, issued.Json.Replace("coins1", "coins4"));
        Assert.Equal(new[] { true, false }, results);
        Assert.Throws<IAPSecurityException>(() => new CrossPlatformValidator(new byte[16], null, "").Validate(issued.Receipt));
    }

    [Fact]
    public void Coins_buy_a_booster_a_life_and_a_sector_and_too_few_open_the_coins_popup()
    {
        TestWorld.Fresh();
        var shell = Boot();
        Assert.True(MoneyService.BuyItem("booster1"));
        PlayerLifes.Lifes = 2;
        Assert.True(MoneyService.BuyItem("life"));
        Assert.Equal(3, PlayerLifes.Lifes);
        Assert.Equal(5, GameDbController.Instance.GetMoney());
        Assert.False(MoneyService.BuyItem("booster1"));
        Assert.Equal(1, GameDbController.Instance.CountInInventory("booster1"));

        MoneyService.AddMoney(25);
        int unlocked = 0;
        GameplaySettings.Level = 10;
        PopupLock.ShowPopup(() => unlocked++);
        EngineLoop.Run(1f);
        shell.Execute("click PopupLock/Open");
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupMoney>());
        Assert.Equal(30, GameDbController.Instance.GetMoney());
        shell.Execute("click PopupMoney/Close");
        GameplaySettings.Level = 5;
        PopupLock.ShowPopup(() => unlocked++);
        EngineLoop.Run(1f);
        shell.Execute("click PopupLock/Open");
        Assert.Equal(1, unlocked);
        Assert.Equal(0, GameDbController.Instance.GetMoney());
        Assert.Equal(6, GameDbController.Instance.GetLastUnlockedLevelIndex());
    }

    [Fact]
    public void Rewarded_video_is_ready_only_when_an_ad_is_and_reports_its_result()
    {
        TestWorld.Fresh();
        Boot();
        Assert.False(AdManager.IsAdReady());
        Advertisement.TestAd = ShowResult.Finished;
        Assert.True(AdManager.IsAdReady());
        var results = new List<ShowResult>();
        Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = results.Add });
        EngineLoop.Run(0.1f);
        Advertisement.TestAd = null;
        Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = results.Add });
        EngineLoop.Run(0.1f);
        Assert.Equal(new[] { ShowResult.Finished, ShowResult.Failed }, results);
    }

    [Fact]
    public void Level_events_and_booster_use_reach_the_statistics()
    {
        TestWorld.Fresh();
        Boot();
        Statistic.LevelStarted(3, "p");
        Statistic.LevelFinished(3, 61, 12, 1, 12400, 2, "p");
        Statistic.LevelLoosed(4, 30, 20, 2, "p");
        Statistic.BoosterUsed("booster1", 3, "p");
        Assert.Equal(3, Event("level_start")["level_index"]);
        Assert.Equal(12000, Event("level_complete")["score"]);
        Assert.Equal(70, Event("level_complete")["duration"]);
        Assert.Equal(4, Event("level_fail")["level_index"]);
        Assert.Equal("booster1", Event("BOOSTER_USED")["booster"]);
    }

    [Fact]
    public void Missing_lives_schedule_the_restored_notification_and_turning_them_off_clears_it()
    {
        TestWorld.Fresh();
        Boot();
        PlayerLifes.Lifes = 0;
        EngineLoop.Pause(true);
        var scheduled = Assert.Single(ELANManager.Scheduled);
        Assert.InRange(scheduled.fireTime.Hour, GameNotificationService.MinHourInDayToNotifications, GameNotificationService.MaxHourInDayToNotifications);
        Assert.True(scheduled.fireTime > DateTime.Now.AddHours(2.4));
        Assert.Equal(Translator.Translate(GameNotificationService.LifesRestoredTitleKey), scheduled.title);
        GameNotificationService.IsDisabled = true;
        Assert.Empty(ELANManager.Scheduled);
    }
}
