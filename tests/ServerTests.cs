/*
 * Drives the game's server-facing code against a local server started in a fresh folder, reading
 * and editing each user's JSON record directly on disk. World resets the static engine world,
 * clears the static delegate fields of SocialNetwork, sets the Facebook user and server URL
 * through environment variables and, unless told to keep it, starts a new server. LogIn then adds
 * a RemoteService, runs one frame, counts synchronizations and waits until the first sync and the
 * day's bonus are done. Two-player tests call World twice, the second time with keepServer, so
 * both players share one server folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using Xunit;

// The game's own server requests, mail, daily bonus, version check, bundle download and error log, against the
// server stand-in (stubs/Server) started on a fresh folder.
public class ServerTests : IDisposable
{
    /// <summary>
    /// _server is the server's data folder and _url its address; both outlive World(keepServer:
    /// true), so a second player reaches the first player's server.
    /// </summary>
    private string _server, _url;
    /// <summary>
    /// Counts OnSycnhronized callbacks since the last LogIn; tests wait on this value to know that
    /// a sync has finished.
    /// </summary>
    private int _syncs;

    public void Dispose()
    {
        LevelsUpdateService.UnloadBundle();
        Environment.SetEnvironmentVariable("GAME_FB_USER_ID", null);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
    }

    // A fresh world with Facebook user `user`; a new server unless `keepServer`.
    private void World(string user, bool keepServer = false)
    {
        string dir = TestWorld.Fresh();
        FB.LogOut();
        // Login listeners left by earlier tests' destroyed objects (SocialRemoteService's connect bonus) are let go.
        foreach (var field in typeof(SocialNetwork).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                field.SetValue(null, null);
        Environment.SetEnvironmentVariable("GAME_FB_USER_ID", user);
        if (!keepServer)
        {
            _server = Path.Combine(dir, "server");
            _url = GameServer.Start(_server);
            Player.ServerStart.Publish(_server);
        }
        // The URL is set even with keepServer, reusing the address from the earlier call.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", _url);
        new GameObject("FBBridge").AddComponent<FBBridge>().Requirements = new string[0];
    }

    // The social login; RemoteService then authorizes with the server and synchronizes, and the day's bonus is claimed.
    private void LogIn()
    {
        _syncs = 0;
        new GameObject("RemoteService").AddComponent<RemoteService>();
        EngineLoop.Frame();
        SyncGameService.Instance.OnSycnhronized += () => _syncs++;
        SocialNetwork.GetNetwork("fb").Autorize();
        // Waits for exactly one sync and for the bonus to be settled on both sides.
        TestWorld.Until(() => _syncs == 1 && Claimed(SocialNetwork.Get.UserId));
    }

    // The day's bonus given by the server and added here.
    private bool Claimed(string id)
    {
        var user = User(id);
        // True only when the server has no pending bonus left and its Money equals the local
        // coins, for example after 50 coins have been added on both sides.
        return (int)user["PendingBonus"] == 0 && (int)user["Money"] == GameDbController.Instance.GetMoney();
    }

    private int Count(string id, string list)
    {
        // Returns 0 while the user has no file, so a wait on a player the server has not yet seen
        // just keeps polling.
        return File.Exists(Path.Combine(_server, "users", id + ".json")) ? User(id)[list].AsArray().Count : 0;
    }

    private JsonNode User(string id)
    {
        return JsonNode.Parse(File.ReadAllText(Path.Combine(_server, "users", id + ".json")));
    }

    private void Edit(string id, Action<JsonNode> change)
    {
        var user = User(id);
        change(user);
        // The edited record is written to a .json.new file and then moved over the old one with
        // overwrite, so the record is replaced in one step instead of being rewritten in place.
        File.WriteAllText(Path.Combine(_server, "users", id + ".json.new"), user.ToJsonString());
        File.Move(Path.Combine(_server, "users", id + ".json.new"), Path.Combine(_server, "users", id + ".json"), true);
    }

    [Fact]
    public void Authorize_then_sync_merges_money_and_levels_both_ways()
    {
        World("me");
        int start = GameDbController.Instance.GetMoney();
        LogIn();
        Assert.False(string.IsNullOrEmpty(RemoteService.ServerAuthTocken));
        // The first login gives the day's bonus of 50 coins, and the server and the device both
        // show it.
        Assert.Equal(start + 50, (int)User("me")["Money"]);
        Assert.Equal(start + 50, GameDbController.Instance.GetMoney());

        // Another device added 100 coins and won level 2; here 30 coins were earned and level 1 won offline, then lost on a replay.
        Edit("me", u => { u["Money"] = (int)u["Money"] + 100; u["Levels"]["2"] = new JsonArray(700, 2); });
        GameDbController.Instance.AddMoney(30);
        GameDbController.Instance.UpdateLevelInfo(new LevelInfo(1, 1000, 3));
        GameDbController.Instance.IncrementLevelLooses(1);
        PlayerLifes.Lifes = 3;
        double refill = PlayerLifes.TimeToFullLifesRestore;
        SyncGameService.Instance.Synchronize();
        TestWorld.Until(() => _syncs == 2);
        // Worked numbers: start + 50 bonus + 100 from the other device + 30 earned here gives
        // start + 180 on both sides. Level 1 keeps the local 1000 points and 3 stars; level 2
        // takes the server's 700.
        Assert.Equal(start + 180, (int)User("me")["Money"]);
        Assert.Equal(start + 180, GameDbController.Instance.GetMoney());
        Assert.Equal("[1000,3]", User("me")["Levels"]["1"].ToJsonString());
        Assert.Equal(700, GameDbController.Instance.GetLevelInfo(2).Score);
        // The lives set here survive the sync, and the refill time moves by at most a few seconds.
        Assert.Equal(3, PlayerLifes.Lifes);
        Assert.InRange(PlayerLifes.TimeToFullLifesRestore, refill - 5, refill + 1);
    }

    [Fact]
    public void Mail_carries_a_life_and_a_request_between_two_players()
    {
        World("ann");
        LogIn();
        // ann sends a life and a request to "me"; the wait is on the Requests list of me's server
        // record.
        MailService.PresentLife(new[] { "me" }, null);
        MailService.RequestLife(new[] { "me" }, null);
        TestWorld.Until(() => Count("me", "Requests") == 1);

        // keepServer keeps ann's server, so "me" logs in against the same user files.
        World("me", keepServer: true);
        LogIn();
        PlayerLifes.Lifes = 2;
        // After login the mail has already been fetched, and ann's life is its only inbox item.
        Assert.Single(MailService.ActualMail.Inbox);
        Mail fetched = null;
        MailService.GetMail(mail => fetched = mail);
        TestWorld.Until(() => fetched != null);
        Assert.Same(fetched, MailService.ActualMail);
        Assert.Equal("ann", MailService.ActualMail.Requests[0].UserId);
        // Accepting the gift raises lives from 2 to 3 and empties the inbox on the server.
        MailService.AcceptInboxItem(MailService.ActualMail.Inbox[0]);
        TestWorld.Until(() => PlayerLifes.Lifes == 3);
        Assert.Equal(0, Count("me", "Inbox"));

        // Flushing ann's request sends her a life: her inbox gets one item and me's requests
        // empty.
        MailService.FlushRequest(MailService.ActualMail.Requests[0]);
        TestWorld.Until(() => MailService.ActualMail.Requests.Count == 0);
        Assert.Equal(1, Count("ann", "Inbox"));
        Assert.Equal(0, Count("me", "Requests"));
    }

    [Fact]
    public void The_next_days_start_gives_that_days_bonus()
    {
        World("me");
        int start = GameDbController.Instance.GetMoney();
        LogIn();
        Assert.Equal(start + 50, GameDbController.Instance.GetMoney());

        // Moving LastBonusDay back one day makes the next start a new bonus day. A new
        // RemoteService then syncs a second time and claims that bonus.
        Edit("me", u => u["LastBonusDay"] = (int)u["LastBonusDay"] - 1);
        UnityEngine.Object.DestroyImmediate(GameObject.Find("RemoteService"));
        new GameObject("RemoteService").AddComponent<RemoteService>();
        TestWorld.Until(() => _syncs == 2 && Claimed("me"));
        Assert.Equal(2, (int)User("me")["BonusDay"]);
        // Worked numbers: 50 on the first day plus 100 on the second (BonusDay 2) gives start +
        // 150.
        Assert.Equal(start + 150, GameDbController.Instance.GetMoney());
        Assert.Equal(start + 150, (int)User("me")["Money"]);
    }

    [Theory]
    [InlineData("9.0.0", 9f, true)]
    // A minor version of ten is a step of one minor version, not of a major one.
    [InlineData("1.10.0", 1.01f, false)]
    public void A_newer_version_on_the_server_shows_the_update_popup_critical_for_a_major_step(string version, float available, bool critical)
    {
        World(null);
        File.WriteAllText(Path.Combine(_server, Player.ServerStart.VersionFile), version);
        Player.Program.Boot();
        var checker = new GameObject("VersionChecker").AddComponent<VersionChecker>();
        checker.AndroidVersionFileUrl = _url + Player.ServerStart.VersionFile;
        // With a delta of 1, "9.0.0" reads as 9 and shows the popup without a No button, while
        // "1.10.0" reads as 1.01 and keeps No.
        checker.DeltaVersionToForceUpdate = 1;
        TestWorld.Until(() => WindowManager.Instance.IsWidgedShowed<PopupCheckVersion>());
        Assert.Equal(available, VersionChecker.AvailableVersion);
        Assert.NotNull(GameObject.Find("PopupCheckVersion/Yes"));
        Assert.Equal(critical, GameObject.Find("PopupCheckVersion/No") == null);
    }

    [Fact]
    public void The_levels_bundle_downloads_with_its_md5_and_its_levels_open()
    {
        World(null);
        string bundle = Path.Combine(_server, Player.ServerStart.LevelsBundle), saved = Path.Combine(_server, "saved");
        int downloaded = 0;
        // The task starts with the md5 of "wrong", which does not match the bundle, so the
        // download ends in an error with no progress reported.
        var task = new DownloadBundleTask(new BundleInfo("levels", _url + Player.ServerStart.LevelsBundle, 1), saved,
            bytes => downloaded = bytes, null, Md5Utils.GetMD5("wrong"));
        DownloadBundlesService.Instance.DownloadAssetBundle(task);
        // A file that fails its md5 is downloaded once more, then the service waits for the user.
        TestWorld.Until(() => DownloadBundlesService.Instance.IsError);
        Assert.Equal(0, downloaded);
        DownloadBundlesService.Instance.CancelDownloadAssetBundle(task);
        // The md5 is now the uppercase hex digest of the bundle file's own bytes, so the retry can
        // pass its check.
        task.Md5 = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(File.ReadAllBytes(bundle)));
        DownloadBundlesService.Instance.DownloadAssetBundle(task);
        string got = Path.Combine(saved, "levels.unity3d");
        // Waits until progress has been reported and the saved copy is byte-for-byte equal to the
        // server's bundle.
        TestWorld.Until(() => downloaded > 0 && File.Exists(got) && File.ReadAllBytes(got).AsSpan().SequenceEqual(File.ReadAllBytes(bundle)));

        var service = new GameObject("LevelsUpdateService").AddComponent<LevelsUpdateService>();
        service.LevelsBundleUrl = _url + Player.ServerStart.LevelsBundle;
        // LevelsUpdateService fetches the same bundle; once it is ready, level 12 is listed and
        // its model sets up.
        TestWorld.Until(() => LevelsUpdateService.IsBundleReady);
        Assert.Contains("level_12.json", LevelDataLoader.GetAllLevels());
        Assert.True(LevelDataLoader.IsHaveLevel(12));
        Assert.True(LevelDataLoader.SetupLevelModel(12));
    }

    [Fact]
    public void A_logged_error_reaches_the_log_server()
    {
        World(null);
        new GameObject("LogExceptionsToServer").AddComponent<LogExceptionsToServer>();
        Debug.LogError("Server test failure 42");
        string log = Path.Combine(_server, "log.txt");
        TestWorld.Until(() => File.Exists(log) && File.ReadAllText(log).Contains("Server test failure 42"));
        // The log line starts with "0", the tracked bundle version and the log type, followed by
        // the message.
        Assert.StartsWith("0 " + TrackedBundleVersion.current.version + " Error: ", File.ReadAllText(log));
    }
}
