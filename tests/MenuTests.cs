/*
 * Tests of the menus, each seeding a new database, booting the game and driving the GUI with
 * Player.Shell commands. FreshDb creates the world before Boot, so the seeded values are what the
 * start screens read. Results are read back through GameObject.Find paths, WindowManager's shown
 * widgets, PlayerPrefs and the database. GAME_START_WINDOW chooses the first window and is cleared
 * in finally, so a failed boot cannot change the start of later tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Xunit;

// The menus, driven as the start drives them: typed commands on the GUI scene.
public class MenuTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the captured output is never shared between
    /// tests.
    /// </summary>
    private readonly StringWriter _out = new StringWriter();

    // A new data folder, seeded through the game's own database before the start.
    private static GameDbController FreshDb()
    {
        TestWorld.Fresh();
        return GameDbController.Instance;
    }

    // Levels won with these stars; as after a win, the next level is unlocked unless it is behind a lock.
    private static void Stars(GameDbController db, int levels, int stars, bool unlockNext = true)
    {
        for (int i = 1; i <= levels; i++)
            db.UpdateLevelInfo(new LevelInfo(i, 100, stars));
        if (unlockNext)
            db.UpdateLevelInfo(new LevelInfo(levels + 1, 0, 0));
    }

    private void Do(params string[] lines)
    {
        var shell = new Player.Shell(_out);
        foreach (var line in lines)
            shell.Execute(line);
    }

    private static string Text(string path)
    {
        // Find returns null for a missing path, so a wrong path fails with an exception here
        // rather than an assertion.
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    private static bool Shown<T>() where T : IWidget
    {
        return WindowManager.Instance.IsWidgedShowed<T>();
    }

    [Fact]
    public void MainMenuShowsCoinsAndStarsFromTheDatabase()
    {
        var db = FreshDb();
        db.AddMoney(70);
        Stars(db, 2, 3);
        Player.Program.Boot();
        // The 30 starting coins plus 70 make 100; two levels at 3 stars make 6.
        Assert.Equal("100", Text("WindowMain/Panel/Money/AmountMoney"));
        Assert.Equal("6", Text("WindowMain/Panel/AmountStars"));
    }

    [Fact]
    public void StoredDailyBonusIsAppliedAndShownAtStart()
    {
        // A stored "money;25" string is a pending award: the start pops it, adds 25 to the 30
        // coins (55), empties the queue and shows the awards popup with x25.
        FreshDb().PushString("money;25");
        Player.Program.Boot();
        Assert.True(Shown<PopupAwards>());
        Assert.Equal("x25", Text("PopupAwards/Body/Awards/Award/Amount"));
        Assert.Equal(55, GameDbController.Instance.GetMoney());
        Assert.False(GameDbController.Instance.HasStrings());
        Do("click Award");
        Assert.False(Shown<PopupAwards>());
    }

    [Fact]
    public void PlayOpensThePreLevelPopupOfTheLastUnlockedLevel()
    {
        // Level 1 is won with 2 stars and level 2 is unlocked, so Play opens level 2.
        Stars(FreshDb(), 1, 2);
        Player.Program.Boot();
        Do("click Play");
        Assert.True(Shown<PopupTargets>());
        Assert.Equal(2, GameplaySettings.Level);
        Assert.Equal("Level 2", Text("PopupTargets/Body/LevelName"));
        Assert.NotNull(GameObject.Find("PopupTargets/Body/Targets/0"));
        Assert.NotNull(GameObject.Find("PopupTargets/Body/Bonuses/3"));
        Assert.False(GameObject.Find("PopupTargets/Body/Background/0").GetComponent<UIToggle>().value);
        Do("click PopupTargets/Body/Close");
        Assert.False(Shown<PopupTargets>());
    }

    [Fact]
    public void PlayWithoutLivesOpensTheLivesPopupThatBuysARefill()
    {
        // 1000 coins on top of the starting 30 make 1030, and lives are set to 0 after boot, so
        // Play must offer a refill.
        FreshDb().AddMoney(1000);
        Player.Program.Boot();
        PlayerLifes.Lifes = 0;
        Do("click Play");
        Assert.True(Shown<PopupLifes>());
        Assert.Equal("0", Text("PopupLifes/Lifes/LifesValue"));
        Assert.Matches("^[0-2][0-9]:[0-5][0-9]$", Text("PopupLifes/Lifes/LifesTime"));
        Assert.Equal("x5", Text("PopupLifes/Buttons/Inapp/Amount"));
        int price = int.Parse(Text("PopupLifes/Buttons/Inapp/Price"));
        Do("click Inapp");
        Assert.Equal(5, PlayerLifes.Lifes);
        // The refill gives 5 lives for the price shown on its button, taken from the 1030 coins.
        Assert.Equal(1030 - price, GameDbController.Instance.GetMoney());
        Assert.False(Shown<PopupLifes>());
    }

    [Fact]
    public void PlayWithNoLevelLeftShowsTheMessage()
    {
        // With levels 1 to 16 won and 17 unlocked, Play shows a message instead of a pre-level
        // popup.
        Stars(FreshDb(), 16, 1);
        Player.Program.Boot();
        Do("click Play");
        Assert.True(Shown<PopupMessage>());
        Assert.False(Shown<PopupTargets>());
        Do("click Yes");
        Assert.False(Shown<PopupMessage>());
    }

    [Fact]
    public void OptionsToggleAndPersistMusicAndSound()
    {
        FreshDb();
        Player.Program.Boot();
        Do("click Settings");
        Assert.True(Shown<PopupOptions>());
        Do("click Music", "click Sound");
        // Each toggle writes 0 to its PlayerPrefs key; the default of 1 means a missing key would
        // read as on.
        Assert.Equal(0, PlayerPrefs.GetInt("IsMusicOn", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("IsSoundOn", 1));
        // Muting takes effect at once on the menu melody's AudioSource.
        Assert.True(GameObject.Find("MenuMelody").GetComponent<AudioSource>().mute);
        // After a reload the setting is read back from storage, and turning music on again works
        // from that value.
        PlayerPrefs.Reload();
        Assert.False(GameplaySettings.IsMusicOn);
        Do("click Music");
        Assert.True(GameplaySettings.IsMusicOn);
        Do("click Back");
        Assert.False(Shown<PopupOptions>());
    }

    // The help's content position: 0 shows page 1, -1000 page 2, -2000 page 3.
    private static float Page()
    {
        return GameObject.Find("PopupHelp/Body/Scroll/Content").transform.localPosition.x;
    }

    [Fact]
    public void HelpOpensFromOptionsWithItsPages()
    {
        FreshDb();
        Player.Program.Boot();
        Do("click Settings", "click Help");
        Assert.True(Shown<PopupHelp>());
        Assert.NotNull(GameObject.Find("PopupHelp/Body/Points/2"));
        // Each element runs one command and then reads the position: three left drags stop at the
        // last page (-2000), and one right drag goes back to -1000.
        Assert.Equal(new[] { 0f, -1000f, -2000f, -2000f, -1000f }, new[] { "wait 0", "drag 600 600 200 600", "drag 600 600 200 600",
            "drag 600 600 200 600", "drag 200 600 600 600" }.Select(d => { Do(d); return Page(); }));
        Do("click PopupHelp/Body/Close");
        Assert.False(Shown<PopupHelp>());
        // Closing help returns to the options popup, which stayed open under it.
        Assert.True(Shown<PopupOptions>());
    }

    [Fact]
    public void CollectionsPageAndACompletedOneIsBuiltForItsAwards()
    {
        var db = FreshDb();
        // One of each of the three fruits items is enough for the Collect step below to build the
        // collection.
        foreach (var item in new[] { "fruits_1", "fruits_2", "fruits_3" })
            db.AddToCollection(item, 1);
        Player.Program.Boot();
        Do("click Collections");
        var snap = UnityEngine.Object.FindObjectOfType<HorizontalScrollSnap>();
        Assert.True(snap.gameObject.activeInHierarchy);
        int page = snap.CurrentPage;
        // The scroll snap opens on the fruits page, and showing the page marks its items as shown.
        Assert.Equal("fruits", snap.transform.Find("Content").GetChild(page).name);
        Assert.True(db.GetCollectionItem("fruits_1").CollectShowed);
        // The first page is not fixed, so the test moves in whichever direction has another page.
        Do(page == 0 ? "click Next" : "click Previous");
        Assert.NotEqual(page, snap.CurrentPage);
        // Building fruits gives 30 + 50 = 80 coins and one booster3, each taken through its own
        // award popup.
        Do("click fruits/Collect");
        Assert.Equal(1, db.GetCollectionBuildsCount("fruits"));
        Assert.True(Shown<PopupAwards>());
        Do("click Award", "click Award");
        Assert.Equal(80, db.GetMoney());
        Assert.Equal(1, db.CountInInventory("booster3"));
        Do("click CollectionsScreen/Back");
        Assert.False(snap.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ChestWithEnoughStarsOpensAndDropsItsContents()
    {
        Stars(FreshDb(), 4, 3);
        // After three daily chests this one drops by the basic profile: up to two cards.
        PlayerPrefs.SetInt("DailyChestsOpenedCountKey", 3);
        Player.Program.Boot();
        Assert.Equal("5/5", GameObject.Find("ChestStarsCount").GetComponent<UnityEngine.UI.Text>().text);
        // The drop is random: from this seed, one award and two cards.
        UnityEngine.Random.InitState(1);
        Do("click ClosedBox");
        // Opening the chest takes the count of opened chests from 3 to 4.
        Assert.Equal(4, ChestService.OpenedChestsCount);
        Assert.NotNull(GameObject.Find("OpenedBox"));
        Assert.True(Shown<PopupAwards>());
        var drops = GameObject.Find("DropCollectionsPoint").transform;
        Assert.Equal(2, drops.childCount);
        // Once the awards are taken, a click on a dropped card picks it up: it grows, fades and goes.
        Do("click Award", "click CollectionDropItem(Clone)");
        // Each click on a dropped card removes one of them once its animation ends.
        Assert.Equal(1, drops.childCount);
        Do("click CollectionDropItem(Clone)");
        Assert.Equal(0, drops.childCount);
    }

    [Fact]
    public void BackKeyAsksBeforeQuitting()
    {
        FreshDb();
        Player.Program.Boot();
        Do("key escape");
        Assert.True(Shown<PopupExit>());
        Do("click No");
        Assert.False(Shown<PopupExit>());
        Assert.False(EngineLoop.HasQuit);
        Do("key escape", "click Yes");
        Assert.True(EngineLoop.HasQuit);
    }

    [Fact]
    public void MapShowsLevelsAndOpensThemAndALockUnlocksForCoins()
    {
        var db = FreshDb();
        // Five levels at 2 stars give 10 stars, and level 6 is left locked.
        Stars(db, 5, 2, false);
        Environment.SetEnvironmentVariable("GAME_START_WINDOW", "WindowMap");
        try { Player.Program.Boot(); }
        finally { Environment.SetEnvironmentVariable("GAME_START_WINDOW", null); }
        Assert.Equal("IconStarFullLevels", GameObject.Find("Level_1/Stars/1").GetComponent<tk2dSprite>().spriteName);
        Assert.Equal("IconStarEmptyLevels", GameObject.Find("Level_1/Stars/2").GetComponent<tk2dSprite>().spriteName);
        // The camera follows the last unlocked level (5, at y 800): the lock after it sits at y 950.
        Do("touch 360 790");
        Assert.True(Shown<PopupLock>());
        Do("click Open");
        // Opening the lock spends all 30 starting coins and creates level 6's entry.
        Assert.Equal(0, db.GetMoney());
        Assert.NotNull(db.GetLevelInfo(6));
        Assert.False(Shown<PopupLock>());
        // Touching level 5 opens its pre-level popup.
        Do("touch 210 640");
        Assert.True(Shown<PopupTargets>());
        Assert.Equal(5, GameplaySettings.Level);
    }

    // The map follows a drag; the bonus level after level 3 opens for coins; Money opens the coins popup; Back goes to the main window.
    [Fact]
    public void MapDragsAndABonusLevelUnlocksForCoinsAndBackLeaves()
    {
        var db = FreshDb();
        Stars(db, 3, 1);
        Environment.SetEnvironmentVariable("GAME_START_WINDOW", "WindowMap");
        try { Player.Program.Boot(); }
        finally { Environment.SetEnvironmentVariable("GAME_START_WINDOW", null); }
        var camera = GameObject.Find("MapCamera").transform;
        float y = camera.position.y;
        // Dragging from y 900 to y 600 moves the map camera more than 300 units up.
        Do("drag 40 900 40 600");
        Assert.True(camera.position.y > y + 300);
        // The bonus level sits at world (250, 560); the camera's y is at the screen's middle.
        Func<string> touchBonus = () => "touch 610 " + (560 - camera.position.y + 640);
        Do("drag 40 300 40 1200");
        Do(touchBonus());
        Assert.True(Shown<PopupLock>());
        Do("click Open");
        // The bonus lock takes 20 of the 30 coins, leaving 10.
        Assert.Equal(10, db.GetMoney());
        // Once it is unlocked, the same touch opens the bonus level's targets, with level 1001.
        Do(touchBonus());
        Assert.True(Shown<PopupTargets>());
        Assert.Equal(1001, GameplaySettings.Level);
        Do("click PopupTargets/Body/Close", "click WindowMap/Panel/Money");
        Assert.True(Shown<PopupMoney>());
        // Back on the map returns to the main window once the coins popup is closed.
        Do("click PopupMoney/Close", "click WindowMap/Panel/Back");
        Assert.IsType<WindowMain>(WindowManager.Instance.CurrentWindow);
    }

    [Fact]
    public void CreditsStartWindowShowsTheVersionAndOpensItsLinks()
    {
        FreshDb();
        Environment.SetEnvironmentVariable("GAME_START_WINDOW", "WindowCredits");
        try { Player.Program.Boot(); }
        finally { Environment.SetEnvironmentVariable("GAME_START_WINDOW", null); }
        Assert.Equal("Version " + TrackedBundleVersion.current.version, Text("WindowCredits/Scroll/Version"));
        var log = new System.Collections.Generic.List<string>();
        Application.LogCallback onLog = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += onLog;
        // Opening a link logs "OpenURL: " followed by its address, and each address is expected to
        // equal the translated text of its key.
        Do("click License", "click Privacy");
        Application.logMessageReceived -= onLog;
        Assert.Equal(new[] { "OpenURL: " + Translator.Translate("terms_of_service"), "OpenURL: " + Translator.Translate("privacy_policy") },
            log.Where(l => l.StartsWith("OpenURL")));
    }
}
