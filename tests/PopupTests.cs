/*
 * Runs the game's popups end to end by booting it and feeding typed commands (click, type, touch,
 * drag, wait) to a fresh Player.Shell, then checking what the window manager shows, the label
 * texts and the saved state. Each test first calls TestWorld.Fresh, directly or through Map, and
 * sets up what it needs in files, the database or environment variables before
 * Player.Program.Boot. The game then reads that setup, so the order is prepare, boot, then act.
 * TestWorld.Until polls a condition for results that arrive later, such as mail from the server
 * folder. Dispose clears the environment variables so the next test does not inherit them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using Xunit;

// The map's and options' popups (mail, promo code, shop, start offer, rating), driven by typed commands.
public class PopupTests : IDisposable
{
    /// <summary>
    /// Resets the three environment variables the tests may set, so the next test does not start on
    /// the map, as a logged-in user or against this test's server folder.
    /// </summary>
    public void Dispose()
    {
        foreach (var name in new[] { "GAME_START_WINDOW", "GAME_FB_USER_ID", "GAME_SERVER_URL" })
            Environment.SetEnvironmentVariable(name, null);
    }

    /// <summary>
    /// Runs the commands in order through a new shell whose output is thrown away; no state lives
    /// in the shell between calls.
    /// </summary>
    private static void Do(params string[] lines)
    {
        var shell = new Player.Shell(new StringWriter());
        foreach (var line in lines)
            shell.Execute(line);
    }

    /// <summary>
    /// True while a widget of type T is open in the WindowManager singleton.
    /// </summary>
    private static bool Shown<T>() where T : IWidget
    {
        return WindowManager.Instance.IsWidgedShowed<T>();
    }

    /// <summary>
    /// Reads the text of the UILabel on the object at this hierarchy path; the object must exist
    /// and carry a UILabel.
    /// </summary>
    private static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Makes a fresh world and has the next boot open WindowMap first, returning the world's
    /// folder.
    /// </summary>
    private static string Map()
    {
        string dir = TestWorld.Fresh();
        Environment.SetEnvironmentVariable("GAME_START_WINDOW", "WindowMap");
        return dir;
    }

    [Fact]
    public void Mail_accepts_gifts_and_answers_requests_from_the_server()
    {
        string dir = Map();
        string users = Path.Combine(dir, "server", "users");
        Directory.CreateDirectory(users);
        // The user "me" starts with two gifts and two requests, one each from ann and bob, in the
        // server folder's user file.
        File.WriteAllText(Path.Combine(users, "me.json"), "{\"Inbox\":[{\"itemType\":1,\"userId\":\"ann\"},{\"itemType\":1,\"userId\":\"bob\"}]," +
            "\"Requests\":[{\"itemType\":1,\"userId\":\"ann\"},{\"itemType\":1,\"userId\":\"bob\"}]}");
        FB.LogOut();
        // Clears every private static delegate field of SocialNetwork, so only handlers added
        // after this point react to the login.
        foreach (var field in typeof(SocialNetwork).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                field.SetValue(null, null);
        Environment.SetEnvironmentVariable("GAME_FB_USER_ID", "me");
        Player.Program.Boot();
        // Logging in through the options fetches the mail; the wait below ends once both gifts are
        // in.
        Do("click Settings", "click FB");
        TestWorld.Until(() => MailService.ActualMail != null && MailService.ActualMail.Inbox.Count == 2);
        Do("click PopupOptions/Body/Back");
        // With lives at 2, each accepted gift is counted exactly: 2 to 3 for the first row, then 3
        // to 4 for AcceptAll's remaining one.
        PlayerLifes.Lifes = 2;
        Do("click WindowMap/Panel/Mail");
        Assert.True(Shown<PopupMail>());
        // Rows 0 and 1 are the gifts, so row 3 is the second request, whose button reads Send.
        Assert.Equal("Send", Text("PopupMail/Body/List/Box/3/Button/BtnLabel"));
        Do("click PopupMail/Body/List/Box/0");
        TestWorld.Until(() => PlayerLifes.Lifes == 3);
        Do("click AcceptAll");
        TestWorld.Until(() => PlayerLifes.Lifes == 4 && MailService.ActualMail.Inbox.Count == 0);
        Do("click SendAll");
        // Both requests are answered and the reply reaches bob's file on the server, which then
        // names "me".
        TestWorld.Until(() => MailService.ActualMail.Requests.Count == 0 && File.ReadAllText(Path.Combine(users, "bob.json")).Contains("\"me\""));
        Assert.False(Shown<PopupMail>());
    }

    [Fact]
    public void Promo_code_typed_in_options_gives_its_award_once()
    {
        string dir = TestWorld.Fresh();
        // Closes the database before the promo table file is written, so the boot below reads the
        // new file.
        GameDbController.Instance.CloseAll();
        File.WriteAllText(Path.Combine(dir, "dynamodb.json"), "{\"buttons_promo\":[{\"promoId\":\"coins\",\"money\":50}]}");
        Player.Program.Boot();
        int money = GameDbController.Instance.GetMoney();
        // The typed "Co Ins" is accepted as the code coins, so the match ignores case and the
        // space.
        Do("click Settings", "click Promo", "type PopupPromo/Input/InputLabel Co Ins", "click Yes");
        Assert.Equal(money + 50, GameDbController.Instance.GetMoney());
        Assert.True(Shown<PopupAwards>());
        // Entering the same code a second time credits nothing and shows the already-activated
        // message instead.
        Do("click Award", "click Promo", "type PopupPromo/Input/InputLabel coins", "click Yes");
        Assert.Equal(money + 50, GameDbController.Instance.GetMoney());
        Assert.Equal(Translator.Translate("AlreadyActivated"), Text("PopupMessage/Message"));
    }

    [Fact]
    public void Shop_lists_its_placeholder_items_in_pages_and_closes()
    {
        Map();
        Player.Program.Boot();
        Do("click Shop");
        Assert.True(Shown<PopupShop>());
        // The shop holds 72 items spread over pages; the label at page 2, slot 21 reads "21".
        Assert.Equal(72, GameObject.Find("PopupShop").GetComponentsInChildren<PartShop>().Length);
        Assert.Equal("21", Text("PopupShop/Pages/2/21/ItemLabel"));
        Do("click PopupShop/Close");
        Assert.False(Shown<PopupShop>());
    }

    // Unpaid, the offer stays and credits nothing; paid (the test's own call), its awards come once, with +3 lives and ads off.
    [Fact]
    public void Start_offer_credits_nothing_unpaid_and_its_awards_once_paid()
    {
        Map();
        Player.Program.Boot();
        var db = GameDbController.Instance;
        // Coins and booster1 stock before the offer, compared after the unpaid and the paid Buy.
        int money = db.GetMoney(), boosters = db.CountInInventory("booster1");
        Do("click Offer");
        Assert.True(Shown<PopupOffer>());
        // Exactly one of the two backgrounds, Gold or Retake, exists in the offer.
        Assert.Single(new[] { "Gold", "Retake" }, n => GameObject.Find("PopupOffer/Body/Background/" + n) != null);
        // The countdown starts at two days.
        Assert.StartsWith("2 " + Translator.Translate("offerDay"), Text("PopupOffer/Body/TimeLabel"));
        Do("click Buy");
        Assert.Equal(money, db.GetMoney());
        Assert.Equal(boosters, db.CountInInventory("booster1"));
        Assert.True(Shown<PopupOffer>());
        Assert.True(AppModel.StartOffer.IsOfferShow);
        // The flag is set back to false in finally, so a failing Buy cannot leave later purchases
        // paid.
        UnityEngine.Purchasing.StoreController.Paid = true;
        try { Do("click Buy"); }
        finally { UnityEngine.Purchasing.StoreController.Paid = false; }
        // Each Award click closes one awards popup, and five leave none open.
        Do("click Award", "click Award", "click Award", "click Award", "click Award");
        Assert.False(Shown<PopupAwards>());
        Assert.Equal(money + 300, db.GetMoney());
        Assert.Equal(boosters + 3, db.CountInInventory("booster1"));
        Assert.Equal(3, PlayerLifes.BonusLifes);
        Assert.True(AdManager.AdIsDisabled());
        Assert.False(AppModel.StartOffer.IsOfferShow);
        Assert.Null(GameObject.Find("WindowMap/Panel/Offer"));
    }

    // Opens a level's PopupTargets with `open`, plays it to its end by the field's own hints, and
    // waits for PopupWin.
    private static void Win(string open)
    {
        Do(open, "click PopupTargets/Body/Play", "wait 3");
        // At most 60 moves are made; the loop stops earlier once the level reports it is ending.
        for (int i = 0; i < 60 && !AppModel.LevelModel.GameIsEnding; i++)
        {
            List<KeyValuePair<Index2D, Index2D>> moves = null;
            // The event's callback hands back the possible moves; the first whose start and end
            // cells differ is played.
            EventsBus.Publish(new CheckCombinationsEvent(m => moves = m));
            var move = moves.First(m => m.Key != m.Value);
            // Cell (x, y) is dragged at pixel (40 + 80x, 960 - 80y), so cell (2, 3) is at (200,
            // 720).
            Do(string.Format("drag {0} {1} {2} {3}", 40 + 80 * move.Key.x, 960 - 80 * move.Key.y, 40 + 80 * move.Value.x, 960 - 80 * move.Value.y), "wait 2");
        }
        Do("wait 20");
        Assert.True(Shown<PopupWin>());
    }

    // Winning level 15, with levels 1-14 won with 3 stars as the console's Unlock To leaves them,
    // starts the rating: its Next asks once; Yes rates in the store, and level 16's targets follow.
    [Fact]
    public void Winning_level_15_makes_its_Next_ask_for_a_rating_that_Yes_gives_in_the_store()
    {
        Map();
        var db = GameDbController.Instance;
        // Levels 1 to 14 are saved won with 3 stars and level 15 unlocked with no stars, so level
        // 15 is the one to win.
        for (int i = 1; i <= 14; i++)
            db.UpdateLevelInfo(new LevelInfo(i, 100, 3));
        db.UpdateLevelInfo(new LevelInfo(15, 0, 0));
        string urls = "";
        // Collects only the log messages that start with OpenURL, so the store link can be
        // compared in full; the handler is removed before the assertions.
        Application.LogCallback log = (text, stack, type) => urls += text.StartsWith("OpenURL") ? text : "";
        Application.logMessageReceived += log;
        Player.Program.Boot();
        // The map's camera stops at its top: level 15 at (210, 860).
        Win("touch 210 860");
        Do("click PopupWin/Body/Next", "wait 2");
        Assert.True(Shown<PopupRating>());
        // The rating was shown once.
        Assert.Equal(1, RatingABTest.ShowCount);
        Do("click PopupRating/Yes", "wait 2");
        Application.logMessageReceived -= log;
        Assert.True(RatingABTest.IsSet);
        Assert.Equal("OpenURL: https://play.google.com/store/apps/details?id=com.example.puzzlegame", urls);
        Assert.True(Shown<PopupTargets>());
        Assert.Equal(16, GameplaySettings.Level);
    }
}
