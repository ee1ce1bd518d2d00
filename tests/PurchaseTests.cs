/*
 * Checks purchases, coins, lives, boosters, ads, analytics and notifications through the game's
 * own code, reading the results from the database, PlayerLifes, AdManager, Analytics.Sent and
 * ELANManager.Scheduled. Boot gives each test a started game and a shell, with
 * StoreController.Paid off and the recorded events and scheduled notifications emptied. A purchase
 * only succeeds while StoreController.Paid is true, so the tests switch it on around the paid step
 * and off right after. LastChance sets the saved levels and the ad result before playing level 6
 * to its end. After a TestWorld.Fresh the player has 30 coins, as the first purchase test asserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

// Purchases, coins, ads, statistics and notifications through the game's own code and the stand-ins.
public class PurchaseTests
{
    /// <summary>
    /// The store's product id for the first coin pack, used to match analytics and purchase events.
    /// </summary>
    private const string Coins1 = "com.zenverex.runes.coins1";

    // The started game, with the stand-ins' test switches off and their records empty.
    private static Player.Shell Boot()
    {
        // Closes the database before the boot, so the game reopens it from the current folder.
        GameDbController.Instance.CloseAll();
        StoreController.Paid = false;
        Analytics.Sent.Clear();
        ELANManager.Scheduled.Clear();
        Player.Program.Boot();
        return new Player.Shell(TextWriter.Null);
    }

    private static string Label(string name)
    {
        return GameObject.Find(name).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Gives the parameters of the most recent analytics event with this name; Last throws if none
    /// was sent.
    /// </summary>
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
        // The pack's price label shows the price the store returns.
        Assert.Equal("$0.01", Label("Price3"));
        shell.Execute("click Inapp3");
        // The coins stay at the fresh world's 30, the preloader is closed and the failure is
        // recorded with the product id.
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
        // The pack adds 100 coins: 30 becomes 130.
        Assert.Equal(130, GameDbController.Instance.GetMoney());
        Assert.True(AdManager.AdIsDisabled());
        Assert.Equal(100, Event("MONEY_PURCHASHED")["amount"]);
        // Closing the database and reloading PlayerPrefs shows that both the coins and the ad
        // switch were saved.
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
        // The unpaid offer leaves the maximum at 5; the paid one raises it to 7, and lives fill to
        // 7.
        Assert.Equal(5, PlayerLifes.LifesMax);
        StoreController.Paid = true;
        shell.Execute("click Inapp1");
        Assert.Equal(7, PlayerLifes.Lifes);
        shell.Execute("click Inapp2");
        StoreController.Paid = false;
        Assert.True(PlayerLifes.IsLifesInfinite);
        // The infinite-lives purchase also closes the popup and turns ads off.
        Assert.False(WindowManager.Instance.IsWidgedShowed<PopupBonusLifes>());
        Assert.True(AdManager.AdIsDisabled());
    }

    [Fact]
    public void Receipt_not_issued_by_the_store_for_a_paid_purchase_is_refused()
    {
        TestWorld.Fresh();
        Boot();
        var answers = new List<bool>();
        // Records each purchase result, expecting false, false, true.
        Action<bool, string> listen = (ok, id) => answers.Add(ok);
        InAppManager.OnPurchase += listen;
        // A product whose receipt the store did not issue is passed straight to ProcessPurchase
        // and is refused.
        var forged = new Product(new ProductDefinition(Coins1, ProductType.Consumable)) { receipt = "{\"Payload\":\"{}\"}" };
        InAppManager.Instance.ProcessPurchase(new PurchaseEventArgs(forged));
        // An unpaid purchase fails; then a paid one succeeds, each given 0.1 seconds of engine
        // time to answer.
        InAppManager.Instance.BuyProduct(Coins1);
        EngineLoop.Run(0.1f);
        StoreController.Paid = true;
        InAppManager.Instance.BuyProduct(Coins1);
        EngineLoop.Run(0.1f);
        StoreController.Paid = false;
        InAppManager.OnPurchase -= listen;
        Assert.Equal(new[] { false, false, true }, answers);
    }

    [Fact]
    public void Coins_buy_a_booster_a_life_and_a_sector_and_too_few_open_the_coins_popup()
    {
        TestWorld.Fresh();
        var shell = Boot();
        // Buying booster1 and a life takes the coins from 30 to 5, raises lives from 2 to 3, and
        // the 5 left are too few for a second booster.
        Assert.True(MoneyService.BuyItem("booster1"));
        PlayerLifes.Lifes = 2;
        Assert.True(MoneyService.BuyItem("life"));
        Assert.Equal(3, PlayerLifes.Lifes);
        Assert.Equal(5, GameDbController.Instance.GetMoney());
        Assert.False(MoneyService.BuyItem("booster1"));
        Assert.Equal(1, GameDbController.Instance.CountInInventory("booster1"));

        // Back to 30 coins: the lock at level 10 costs more and opens the coins popup with the
        // coins unchanged, and its callback does not run.
        MoneyService.AddMoney(25);
        int unlocked = 0;
        GameplaySettings.Level = 10;
        PopupLock.ShowPopup(() => unlocked++);
        EngineLoop.Run(1f);
        shell.Execute("click PopupLock/Open");
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupMoney>());
        Assert.Equal(30, GameDbController.Instance.GetMoney());
        shell.Execute("click PopupMoney/Close");
        // At level 5 the lock takes all 30 coins, runs the callback once and unlocks the next
        // level, index 6.
        GameplaySettings.Level = 5;
        PopupLock.ShowPopup(() => unlocked++);
        EngineLoop.Run(1f);
        shell.Execute("click PopupLock/Open");
        Assert.Equal(1, unlocked);
        Assert.Equal(0, GameDbController.Instance.GetMoney());
        Assert.Equal(6, GameDbController.Instance.GetLastUnlockedLevelIndex());
    }

    // A booster bought in the pre-level popup is on again when the popup reopens and the level starts with it (level
    // 1's 15 moves and 5 more); one bought and switched off is off on reopening and the level leaves it in stock.
    [Fact]
    public void A_booster_bought_before_a_level_stays_on_and_one_switched_off_stays_off_and_in_stock()
    {
        TestWorld.Fresh();
        // With this flag set before the boot, the game goes straight to the first level's targets.
        GameDbController.Instance.SetAppFlag("Tutor1", true);
        var shell = Boot();
        Action<string[]> run = lines => Array.ForEach(lines, shell.Execute);
        Func<bool> on = () => GameObject.Find("PopupTargets/Body/Bonuses/0").GetComponent<UIToggle>().value;
        // Opens the targets, switches on booster slot 0, and buys the booster from the popup that
        // opens.
        var buy = new[] { "click Play", "click PopupTargets/Body/Bonuses/0", "click PopupBooster/Inapps/0" };
        var reopen = new[] { "click PopupTargets/Body/Close", "click Play" };
        run(buy.Concat(reopen).ToArray());
        Assert.True(on());
        run(new[] { "click PopupTargets/Body/Play", "wait 2" });
        // The level starts with 20 moves, 15 plus the booster's 5, and the booster is used from
        // stock.
        Assert.Equal("20", Label("WindowGame/TargetValue"));
        Assert.Equal(0, GameDbController.Instance.CountInInventory("booster1"));

        // Leaves the level back to the map before buying a second booster.
        run(new[] { "click WindowGame/Pause", "click PopupPause/Body/Map", "click PopupExit/Yes", "wait 2" });
        // The same purchase with the slot switched off again before reopening leaves the level at
        // 15 moves and the booster in stock.
        run(buy.Concat(new[] { "click PopupTargets/Body/Bonuses/0" }).Concat(reopen).ToArray());
        Assert.False(on());
        run(new[] { "click PopupTargets/Body/Play", "wait 2" });
        Assert.Equal("15", Label("WindowGame/TargetValue"));
        Assert.Equal(1, GameDbController.Instance.CountInInventory("booster1"));
    }

    // Level 6, a timed one, played from the menu with one move until its time is up and the last
    // chance opens; its video is offered when the device has an ad (GAME_AD_RESULT: how it ends).
    private static Player.Shell LastChance(string ad)
    {
        GameDbController.Instance.CloseAll();
        // Levels 1 to 5 are saved with 3 stars and level 6 with none, so Play opens level 6.
        for (int i = 1; i <= 6; i++)
            GameDbController.Instance.UpdateLevelInfo(new LevelInfo(i, 100, i < 6 ? 3 : 0));
        var shell = Boot();
        // Set after the boot and before play, so the value applies when the last chance asks for
        // an ad.
        Environment.SetEnvironmentVariable("GAME_AD_RESULT", ad);
        shell.Execute("click Play");
        shell.Execute("click Body/Play");
        List<KeyValuePair<Index2D, Index2D>> moves = null;
        EventsBus.Publish(new CheckCombinationsEvent(m => moves = m));
        var move = moves.First(m => m.Key != m.Value);
        // Cell (x, y) maps to pixel (40 + 80x, 960 - 80y), so cell (1, 0) is at (120, 960).
        Func<Index2D, string> px = c => (40 + 80 * c.x) + " " + (960 - 80 * c.y);
        shell.Execute("drag " + px(move.Key) + " " + px(move.Value));
        // A long wait lets the level's time run out after the single move.
        shell.Execute("wait 100");
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupLastChance>());
        // The video button exists only when an ad result is set.
        Assert.Equal(ad != null, GameObject.Find("PopupLastChance/Body/Show") != null);
        return shell;
    }

    [Fact]
    public void Last_chance_hides_the_video_with_no_ad_and_a_failed_video_shows_the_ad_failure()
    {
        TestWorld.Fresh();
        LastChance(null);
        TestWorld.Fresh();
        var shell = LastChance("failed");
        // A failed video opens a message and removes the button, so it cannot be tried again.
        shell.Execute("click PopupLastChance/Body/Show");
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupMessage>());
        Assert.Null(GameObject.Find("PopupLastChance/Body/Show"));
    }

    [Fact]
    public void Finished_last_chance_video_gives_the_time()
    {
        TestWorld.Fresh();
        var shell = LastChance("finished");
        shell.Execute("click PopupLastChance/Body/Show");
        Assert.False(WindowManager.Instance.IsWidgedShowed<PopupLastChance>());
        // A finished video closes the popup, adds time to the level and records an ad-based last
        // chance.
        Assert.True(AppModel.LevelModel.ViewTimeLeft > 0);
        Assert.Equal(true, Event("LAST_CHANCE_USED")["is_ad"]);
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
        // The level events reach analytics under their own names; the complete event's score and
        // duration (12000, 70) are not the raw arguments passed in.
        Assert.Equal(3, Event("level_start")["level_index"]);
        Assert.Equal(12000, Event("level_complete")["score"]);
        Assert.Equal(70, Event("level_complete")["duration"]);
        Assert.Equal(4, Event("level_fail")["level_index"]);
        Assert.Equal("booster1", Event("BOOSTER_USED")["booster"]);
    }

    [Fact]
    public void Suspended_in_a_level_with_lives_missing_schedules_the_restored_notification_and_resumed_cancels_it_and_pauses()
    {
        TestWorld.Fresh();
        GameDbController.Instance.SetAppFlag("Tutor1", true);
        var shell = Boot();
        shell.Execute("click Play");
        shell.Execute("click Body/Play");
        // Lives at 0 while suspended makes the restore notice needed.
        PlayerLifes.Lifes = 0;
        shell.Execute("suspend");
        // Exactly one notice is scheduled, more than 2.4 hours ahead and titled with the
        // translated lives-restored key.
        var scheduled = Assert.Single(ELANManager.Scheduled);
        // The delay is sent in whole seconds, so a notice moved to the first allowed hour fires up to a second before it.
        Assert.InRange(scheduled.fireTime.AddSeconds(1).Hour, GameNotificationService.MinHourInDayToNotifications, GameNotificationService.MaxHourInDayToNotifications);
        Assert.True(scheduled.fireTime > DateTime.Now.AddHours(2.4));
        Assert.Equal(Translator.Translate(GameNotificationService.LifesRestoredTitleKey), scheduled.title);
        // Resuming removes the scheduled notice and leaves the game paused.
        shell.Execute("resume");
        Assert.Empty(ELANManager.Scheduled);
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupPause>());
    }
}
