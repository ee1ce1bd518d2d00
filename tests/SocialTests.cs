/*
 * Drives the game's social features end to end. Each test builds a fresh world with World, which
 * writes a two-friend list and sets the environment variables that the social objects read. It
 * then either logs in directly with LogIn or boots the whole game with Start and clicks through
 * its windows via the shell. EngineLoop.Run advances engine time so that login, cloud and dialog
 * callbacks land before the asserts. Cloud reads back what the DynamoDB provider holds for a user,
 * and Dispose clears the variables so no test inherits another's user, friends or cloud file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

// Facebook login, friends' progress, restore, promo codes and sharing through the game's own services,
// with the Facebook and DynamoDB stand-ins answering.
public class SocialTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so these variables are
    /// cleared between tests; setting one to null removes it.
    /// </summary>
    public void Dispose()
    {
        foreach (var name in new[] { "GAME_FB_USER_ID", "GAME_FB_USER_NAME", "GAME_FB_FRIENDS_FILE", "GAME_DYNAMODB_FILE", "GAME_START_WINDOW" })
            Environment.SetEnvironmentVariable(name, null);
    }

    // The bootstrap's social objects, with Facebook user "me" (or none) whose friends are Ann and Bob (with pictures).
    private static string World(string userId, string cloudFile = null)
    {
        string dir = TestWorld.Fresh();
        File.WriteAllText(Path.Combine(dir, "friends.json"),
            "[{\"id\":\"ann\",\"first_name\":\"Ann\",\"last_name\":\"Lee\",\"picture\":\"ann.png\"},{\"id\":\"bob\",\"first_name\":\"Bob\",\"last_name\":\"Ray\",\"picture\":\"bob.png\"}]");
        // A null userId removes the variable, which makes the login fail, as the first login test
        // shows.
        Environment.SetEnvironmentVariable("GAME_FB_USER_ID", userId);
        Environment.SetEnvironmentVariable("GAME_FB_USER_NAME", "Me Tester");
        Environment.SetEnvironmentVariable("GAME_FB_FRIENDS_FILE", Path.Combine(dir, "friends.json"));
        // A null cloudFile likewise removes the variable; the promo test relies on that when it
        // writes dynamodb.json into the world folder and reads it back.
        Environment.SetEnvironmentVariable("GAME_DYNAMODB_FILE", cloudFile);
        // Any session left from the previous world ends before the bridge is made, so each test
        // starts logged out.
        FB.LogOut();
        new GameObject("GameDynamoDBProvider").AddComponent<GameDynamoDBProvider>();
        new GameObject("FBBridge").AddComponent<FBBridge>().Requirements = new string[0];
        return dir;
    }

    // The game started in the world's folder, as the start does, with nothing of the last run left.
    private static Player.Shell Start()
    {
        // ToList copies the roots first, so destroying them does not alter the sequence being
        // walked.
        foreach (var root in EngineLoop.RootObjects.ToList())
            UnityEngine.Object.DestroyImmediate(root);
        // Nulling every static delegate field of SocialNetwork drops handlers that objects of the
        // previous run subscribed, so they cannot fire after those objects are gone.
        foreach (var field in typeof(SocialNetwork).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
            if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                field.SetValue(null, null);
        Player.Program.Boot();
        // The shell writes its output to a StringWriter that nothing reads, so the output is
        // discarded.
        return new Player.Shell(new StringWriter());
    }

    private static void LogIn()
    {
        SocialNetwork.GetNetwork("fb").Autorize();
        // Half a second of engine time lets the login finish before the check.
        EngineLoop.Run(0.5f);
        Assert.True(SocialNetwork.Get.IsLoggedIn);
    }

    private static List<FriendsProgressBook> Cloud(string userId)
    {
        List<FriendsProgressBook> found = null;
        // A provider error fails the test at once; if the callback never runs within the 0.1
        // seconds, null is returned.
        GameDynamoDBProvider.Instance.GetFriendProgress(userId, -1, list => found = list, e => Assert.Fail(e));
        EngineLoop.Run(0.1f);
        return found;
    }

    [Fact]
    public void Login_needs_a_set_user_and_logout_ends_the_session()
    {
        // No user id is set here, so the login must report failure for network fb.
        World(null);
        string failed = null;
        Action<string> onFail = id => failed = id;
        SocialNetwork.OnUserAuthorizationFailed += onFail;
        SocialNetwork.GetNetwork("fb").Autorize();
        EngineLoop.Run(0.2f);
        // The handler is unsubscribed before the asserts, because the event is static and would
        // otherwise keep it for later logins.
        SocialNetwork.OnUserAuthorizationFailed -= onFail;
        Assert.Equal("fb", failed);
        Assert.False(FB.IsLoggedIn);

        // A second World with a set user replaces the failed setup.
        World("me");
        LogIn();
        Assert.Equal("fb", SocialNetwork.CurrentNetworkId);
        Assert.Equal("me", SocialNetwork.Get.UserId);
        SocialNetwork.Get.LogOut();
        Assert.False(SocialNetwork.Get.IsLoggedIn);
    }

    [Fact]
    public void Friends_progress_is_pulled_with_profiles_and_own_wins_are_pushed()
    {
        World("me");
        // Ann's two levels are seeded in the cloud before login, so the pull has something to
        // bring.
        GameDynamoDBProvider.Instance.PushLevelProgress("ann", 1, 900, 3, null);
        GameDynamoDBProvider.Instance.PushLevelProgress("ann", 2, 500, 1, null);
        new GameObject("SocialRemoteService").AddComponent<SocialRemoteService>();
        // One frame lets the new service start before the login it reacts to.
        EngineLoop.Frame();
        LogIn();
        EngineLoop.Run(1f);
        Assert.Equal(500, GameDbController.Instance.GetFriendLevelInfo("ann", 2).Score);
        // Ann's highest finished level is 2, the larger of the two seeded levels.
        Assert.Equal(2, GameDbController.Instance.GetFriendMaxFinishedLevel("ann"));
        var ann = GameDbController.Instance.GetFriendInfo("ann");
        Assert.Equal("Ann", ann.FirstName);
        Assert.StartsWith("file://", ann.GetActualPhoto);
        Assert.Equal("Bob", GameDbController.Instance.GetFriendInfo("bob").FirstName);

        // Two results for level 1 leave one cloud row holding the later score, 750 rather than
        // 700.
        SyncGameDynamoDBService.Instance.SendUserLevelProgress(1, 700, 2);
        SyncGameDynamoDBService.Instance.SendUserLevelProgress(1, 750, 3);
        EngineLoop.Run(0.1f);
        var mine = Cloud("me");
        Assert.Single(mine);
        Assert.Equal(750, mine[0].score);
        // The player's own pushes leave Ann's two rows untouched.
        Assert.Equal(2, Cloud("ann").Count);
    }

    [Fact]
    public void Restore_brings_back_progress_and_lives_saved_from_another_device()
    {
        // A unique file under the temp folder keeps this cloud apart from other runs and lets it
        // outlive the first world.
        string cloud = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
        World("me", cloud);
        LogIn();
        SyncGameDynamoDBService.Instance.SendUserLevelProgress(1, 800, 3);
        SyncGameDynamoDBService.Instance.SendUserLevelProgress(2, 600, 2);
        // Three extra lives are added and then pushed with the items, so the restore can bring
        // them back.
        PlayerLifes.AppendExtraLifes(3);
        SyncGameDynamoDBService.Instance.SendUserItems();
        EngineLoop.Run(0.5f);

        // The same user and cloud file, but in a fresh world, play the part of the other device.
        World("me", cloud);
        var shell = Start();
        shell.Execute("click WindowMain/Panel/FB");
        // The login's award, then the server's daily bonus, which holds the menu's input while it shows.
        for (int i = 0; i < 2; i++)
        {
            // Until waits for each award popup before clicking it away.
            TestWorld.Until(() => WindowManager.Instance.IsWidgedShowed<PopupAwards>());
            shell.Execute("click Award");
        }
        // Level 2 is absent locally before the restore, which proves the new world starts without
        // the saved progress.
        Assert.Null(GameDbController.Instance.GetLevelInfo(2));
        Array.ForEach(new[] { "click Settings", "click Restore" }, shell.Execute);
        Assert.Equal(Translator.Translate("restoreProgressSuccessMessage"), GameObject.Find("PopupMessage/Message").GetComponent<UILabel>().text);
        Assert.Equal(800, GameDbController.Instance.GetLevelInfo(1).Score);
        Assert.Equal(2, GameDbController.Instance.GetLevelInfo(2).StarsCount);
        // Level 3 exists after two finished levels are restored.
        Assert.NotNull(GameDbController.Instance.GetLevelInfo(3));
        Assert.Equal(3, PlayerLifes.BonusLifes);
    }

    // PopupLifes' Request asks every friend once a day (lives are added at once); then only the invite is left.
    [Fact]
    public void Lives_are_asked_of_each_friend_once_a_day_then_the_invite_is_offered()
    {
        World("me");
        var shell = Start();
        var log = new List<string>();
        Application.LogCallback onLog = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += onLog;
        Array.ForEach(new[] { "click WindowMain/Panel/FB", "click Award" }, shell.Execute);
        // Two lives plus one from each of the two friends give the four checked below.
        PlayerLifes.Lifes = 2;
        Array.ForEach(new[] { "click WindowMain/Panel/Lifes", "click PopupLifes/Buttons/Request" }, shell.Execute);
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupRequest>());
        Array.ForEach(new[] { "click PopupRequest/Body/Request", "wait 1" }, shell.Execute);
        Assert.False(WindowManager.Instance.IsWidgedShowed<PopupRequest>());
        Assert.Equal(4, PlayerLifes.Lifes);
        // A second request on the same day offers only the invite, which logs its message.
        Array.ForEach(new[] { "click PopupLifes/Buttons/Request", "click FBInvite" }, shell.Execute);
        Application.logMessageReceived -= onLog;
        Assert.Null(GameObject.Find("PopupRequest/Body/Request"));
        Assert.Contains(log, l => l.Contains(Translator.Translate("fb_invite_msg")));
    }

    [Fact]
    public void Promo_code_gives_once_and_unknown_or_expired_codes_are_refused()
    {
        string dir = World(null);
        // There are three codes: one ending far ahead, one already ended, and one that gives money
        // and is marked autodelete.
        File.WriteAllText(Path.Combine(dir, "dynamodb.json"), "{\"buttons_promo\":[" +
            "{\"promoId\":\"lives\",\"bonusLives\":4,\"endDate\":\"2999.1.1\"}," +
            "{\"promoId\":\"old\",\"bonusLives\":4,\"endDate\":\"2001.1.1\"}," +
            "{\"promoId\":\"coins\",\"money\":50,\"autodelete\":1}]}");
        int money = GameDbController.Instance.GetMoney();
        var got = new List<PromoCodesService.PromoCodeStatus>();
        // Each code is tried in turn with 0.1 seconds for its answer; the repeated lives code
        // tests single use.
        foreach (var code in new[] { "lives", "lives", "nope", "old", "coins" })
        {
            PromoCodesService.ActivatePromoCode(code, got.Add);
            EngineLoop.Run(0.1f);
        }
        Assert.Equal(new[]
        {
            PromoCodesService.PromoCodeStatus.ActivatedSuccessfullyNeedNotify,
            PromoCodesService.PromoCodeStatus.AlreadyActivated,
            PromoCodesService.PromoCodeStatus.NotFounded,
            PromoCodesService.PromoCodeStatus.TimedOut,
            PromoCodesService.PromoCodeStatus.ActivatedSuccessfully,
        }, got);
        // The result is four lives, not eight, because the second lives activation was refused.
        Assert.Equal(4, PlayerLifes.BonusLifes);
        Assert.Equal(money + 50, GameDbController.Instance.GetMoney());
        // The autodelete code is gone from the file after its use.
        Assert.DoesNotContain("coins", File.ReadAllText(Path.Combine(dir, "dynamodb.json")));
    }

    [Fact]
    public void Invite_and_share_open_their_dialogs_with_the_game_texts()
    {
        World("me");
        // Translator.Init loads the texts that the dialogs and the asserts compare.
        Translator.Init();
        LogIn();
        var log = new List<string>();
        Application.LogCallback onLog = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += onLog;
        var answers = new List<bool>();
        SocialNetwork.Get.ShowInviteFriendsDialog("https://fb.me/APP_LINK_ID", RemoteSettings.PostImageURL, answers.Add);
        GameShareHelper.ShareGameLink(answers.Add);
        GameShareHelper.ShareToFriend("bob", "Level 3", "won", answers.Add);
        EngineLoop.Run(0.1f);
        Application.logMessageReceived -= onLog;
        // Each of the three calls answers true through its callback.
        Assert.Equal(new[] { true, true, true }, answers);
        // The invite message lists both friend ids, joined by a comma.
        Assert.Contains(log, l => l.Contains(Translator.Translate("fb_invite_msg")) && l.Contains("ann,bob"));
        Assert.Contains(log, l => l.Contains(Translator.Translate("game_name")) && l.Contains("-> bob"));
    }

    // The main window's login and logout (which asks first), and the daily bonus that the login brought; the pre-level popup's login fills its records with Ann's
    // progress, the win popup's too, and the level won is pushed to the cloud.
    [Fact]
    public void Main_window_logs_in_and_out_and_the_records_and_a_won_level_meet_the_cloud()
    {
        World("me");
        GameDbController.Instance.SetAppFlag("Tutor1", true);
        var shell = Start();
        // Ann's level 1 record goes in after start and before the login pulls friends' progress.
        GameDynamoDBProvider.Instance.PushLevelProgress("ann", 1, 900, 3, null);
        Action<string[]> run = lines => Array.ForEach(lines, shell.Execute);
        // Joins the text of every label under the popup's records, in hierarchy order.
        Func<string, string> records = popup => string.Join(" ", Array.ConvertAll(
            GameObject.Find(popup + "/Panel/Records").GetComponentsInChildren<UILabel>(), l => l.text));
        run(new[] { "click WindowMain/Panel/FB", "click Award" });
        Assert.True(FB.IsLoggedIn);
        Assert.Null(GameObject.Find("WindowMain/Panel/FB"));
        // No on the exit question keeps the session; Yes ends it and brings back the FB button.
        run(new[] { "click WindowMain/Panel/SocialExit", "click PopupExit/No" });
        Assert.True(FB.IsLoggedIn);
        run(new[] { "click WindowMain/Panel/SocialExit", "click PopupExit/Yes" });
        Assert.False(FB.IsLoggedIn);
        Assert.NotNull(GameObject.Find("WindowMain/Panel/FB"));
        Assert.Null(GameObject.Find("WindowMain/Panel/SocialExit"));
        // The main screen behind the daily bonus takes no click until the bonus is taken.
        run(new[] { "click Play" });
        Assert.Null(GameObject.Find("PopupTargets"));
        run(new[] { "click Award", "click Play" });
        // Before the popup's login, only the player's row, with score 0, is listed.
        Assert.Equal("1 Player 0", records("PopupTargets"));
        run(new[] { "click PopupTargets/Panel/FB" });
        // Rows are ranked by score, so Ann's 900 is above the player's 0.
        Assert.Equal("1 Ann 900 2 Player 0", records("PopupTargets"));

        // Level 1 played to a win with the swaps the field's hint search finds (a cell is 80 pixels).
        run(new[] { "click PopupTargets/Body/Play", "wait 3" });
        // Maps a field cell to screen pixels, with cell (4, 4) at 360 640 and y growing upward;
        // cell (5, 3) gives 440 720.
        Func<Index2D, string> px = c => (360 + 80 * (c.x - 4)) + " " + (640 + 80 * (4 - c.y));
        // At most 60 moves are made, stopping as soon as the level model reports the game ending.
        for (int i = 0; i < 60 && !AppModel.LevelModel.GameIsEnding; i++)
        {
            List<KeyValuePair<Index2D, Index2D>> moves = null;
            EventsBus.Publish(new CheckCombinationsEvent(m => moves = m));
            // A pair whose ends are the same cell is skipped, since dragging onto itself would
            // move nothing.
            var move = moves.Find(m => !m.Key.Equals(m.Value));
            run(new[] { "drag " + px(move.Key) + " " + px(move.Value), "wait 2" });
        }
        // Twenty seconds let the ending play out and the win popup appear.
        run(new[] { "wait 20" });
        int score = GameDbController.Instance.GetLevelInfo(1).Score;
        Assert.True(WindowManager.Instance.IsWidgedShowed<PopupWin>());
        // A tie at 900 puts the player first, so the expected order flips at score >= 900.
        Assert.Equal(score >= 900 ? "1 Player " + score + " 2 Ann 900" : "1 Ann 900 2 Player " + score, records("PopupWin"));
        Assert.Equal(score, Cloud("me").Find(p => p.levelId == 1).score);
    }

    // Ann's and Bob's progress and pictures come with the login; on the next start the map shows each photo at the
    // friend's highest level (2 and 3), with no exception, and level 1's records show both photos in their rows.
    [Fact]
    public void Friends_photos_show_on_the_next_start_map_and_in_the_records()
    {
        string dir = World("me");
        // The same short byte array is written as both friends' pictures.
        var png = new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 100, 0, 0, 0, 100 };
        File.WriteAllBytes(Path.Combine(dir, "ann.png"), png);
        File.WriteAllBytes(Path.Combine(dir, "bob.png"), png);
        // Ann's highest level is 2 and Bob's is 3, the map positions checked below.
        GameDynamoDBProvider.Instance.PushLevelProgress("ann", 1, 900, 3, null);
        GameDynamoDBProvider.Instance.PushLevelProgress("ann", 2, 500, 1, null);
        GameDynamoDBProvider.Instance.PushLevelProgress("bob", 1, 700, 2, null);
        GameDynamoDBProvider.Instance.PushLevelProgress("bob", 3, 600, 1, null);
        // The first start only logs in, which pulls the progress and pictures into the local
        // store.
        Start().Execute("click WindowMain/Panel/FB");
        Assert.Equal(3, GameDbController.Instance.GetFriendMaxFinishedLevel("bob"));

        var errors = new List<string>();
        // Only messages of type Exception are gathered.
        Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text); };
        Application.logMessageReceived += onLog;
        Environment.SetEnvironmentVariable("GAME_START_WINDOW", "WindowMap");
        var shell = Start();
        // Both helpers return null when an object is missing, so the waits below keep polling
        // instead of throwing.
        Func<int, string> onMap = level => GameObject.Find("Level_" + level + "/AvatarAnim/Avatar/New Game Object")?.GetComponent<tk2dSprite>().spriteName;
        Func<int, string> inRow = row => GameObject.Find("PopupTargets/Panel/Records/0/" + row + "/Avatar")?.GetComponent<UITexture>().mainTexture?.name;
        // Photo names are compared with the pictures' absolute file URIs.
        string ann = new Uri(Path.Combine(dir, "ann.png")).AbsoluteUri, bob = new Uri(Path.Combine(dir, "bob.png")).AbsoluteUri;
        TestWorld.Until(() => onMap(3) == bob);
        Assert.Equal(ann, onMap(2));
        // Level 1 sits at world (-150, 200); the map camera's y is at the screen's middle.
        shell.Execute("touch 210 " + (200 - GameObject.Find("MapCamera").transform.position.y + 640));
        TestWorld.Until(() => inRow(1) == bob);
        // Ann's 900 ranks above Bob's 700, so her photo is in row 0.
        Assert.Equal(ann, inRow(0));
        Application.logMessageReceived -= onLog;
        Assert.Empty(errors);
    }
}
