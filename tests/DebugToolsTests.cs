/*
 * Tests of the debug build's tools, each booted in a new world with GAME_DEBUG_BUILD set and
 * driven through Player.Shell commands. The constructor sets the flag, makes a fresh world and
 * boots the game; Dispose restores the flag's earlier value and clears GAME_FB_USER_ID, which one
 * test sets. Run sends lines to a new shell writing into a StringWriter and returns everything
 * printed, so the scene dumps from "show" and the shell's messages can be searched. Game state
 * carries over between Run calls within a test; only the captured output starts empty each time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The debug build's tools, driven by the start's typed commands.
public class DebugToolsTests : IDisposable
{
    /// <summary>
    /// The value is captured when the field is initialised, before the constructor overwrites it,
    /// so that Dispose can put it back.
    /// </summary>
    private readonly string _debugBuild = Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD");

    public DebugToolsTests()
    {
        Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", "1");
        TestWorld.Fresh();
        Player.Program.Boot();
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", _debugBuild);
        Environment.SetEnvironmentVariable("GAME_FB_USER_ID", null);
    }

    private static string Run(params string[] lines)
    {
        var output = new StringWriter();
        var shell = new Player.Shell(output);
        foreach (var line in lines)
            shell.Execute(line);
        return output.ToString();
    }

    [Fact]
    public void Console_button_opens_the_console_which_lists_tables_and_goes_back()
    {
        // "click DB log" prints the database trace, whose output includes the Money table; the
        // console scene has no Hide button.
        string shown = Run("click Console", "click DB log", "show");
        Assert.Contains("scene DebugConsole", shown);
        Assert.Contains("Start table trace: Money", shown);
        Assert.DoesNotContain("gui button \"Hide\"", shown);
        // Back returns to the GUI scene, where the Dialog button is shown again.
        Assert.Contains("scene GUI", Run("click Back", "show"));
        Assert.Contains("gui button \"Dialog\"", Run("show"));
    }

    [Fact]
    public void Release_build_has_no_console_button()
    {
        // With the flag cleared and a new boot there is no ShowConsoleButton, so the shell reports
        // that no object named Console is active.
        Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", null);
        TestWorld.Fresh();
        Player.Program.Boot();
        Assert.Null(UnityEngine.Object.FindObjectOfType<ShowConsoleButton>());
        Assert.Contains("no active object: Console", Run("click Console"));
    }

    [Fact]
    public void Console_shows_caught_errors_and_the_log_overlay()
    {
        // An error logged before the console opens is still listed when it opens; a later one is
        // listed after Errors is clicked.
        Debug.LogError("first failure");
        Assert.Contains("Error: first failure", Run("click Console", "show"));
        Debug.LogError("second failure");
        Assert.Contains("Error: second failure", Run("click Errors", "show"));

        // After the console button is clicked again, a logged line appears in the dump once some
        // time has passed and is gone after the next Console click.
        Run("click Console");
        Debug.Log("overlay line");
        Assert.Contains("Log: overlay line", Run("wait 0.1", "show"));
        Assert.DoesNotContain("overlay line", Run("click Console", "show"));
    }

    [Fact]
    public void Console_unlocks_up_to_the_typed_level()
    {
        // The two typed inputs give level 7 and 2 stars; Unlock To unlocks through level 7 and
        // gives the levels before it that star count, checked here on level 6.
        Run("click Console", "type 1 7", "type 2 2", "click Unlock To");
        var db = GameDbController.Instance;
        Assert.Equal(7, db.GetLastUnlockedLevelIndex());
        Assert.Equal(2, db.GetLevelInfo(6).StarsCount);
    }

    [Fact]
    public void Demo_unlock_opens_its_levels_and_money_once()
    {
        var db = GameDbController.Instance;
        for (int run = 0; run < 2; run++)
        {
            // The object is inactive while the component is added, so AutoDemoGameUnlock is
            // already set when activation makes Unity run its Awake and OnEnable.
            var go = new GameObject("DemoUnlock");
            go.SetActive(false);
            go.AddComponent<ShowConsoleButton>().AutoDemoGameUnlock = true;
            go.SetActive(true);
            EngineLoop.Run(0.1f);
            // After 0.1 s the object has destroyed itself, and Unity's equality makes a destroyed
            // object compare equal to null.
            Assert.True(go == null);
            Assert.Equal(125, db.GetLastUnlockedLevelIndex());
            // On the second pass the balance stays at the 5 set by UpdateMoney, so the money is
            // granted only once while the levels are still opened through 125.
            Assert.Equal(run == 0 ? 1238 : 5, db.GetMoney());
            // UpdateMoney sets the balance rather than adding to it; had it added, the second pass
            // would not read 5.
            db.UpdateMoney(5);
        }
    }

    [Fact]
    public void DynamoDB_console_pushes_and_deletes_a_users_level_progress()
    {
        SceneManager.LoadScene(Player.DebugScenes.DynamoDBConsole);
        EngineLoop.Run(0.1f);
        // The first input is the user id and the next two bound the level range: 3 to 4 pushes
        // levels 3 and 4, and the remove step with 4 to 4 then deletes only level 4.
        Run("type 1 5001", "type 2 3", "type 3 4", "click Unlock levels");
        Assert.Equal(new[] {3, 4}, CloudLevels("5001"));
        Run("type 2 4", "click Remove levels");
        Assert.Equal(new[] {3}, CloudLevels("5001"));
    }

    private static int[] CloudLevels(string userId)
    {
        int[] levels = null;
        // The callback fills levels once the request completes; the 0.5 s of frames gives it time
        // to arrive, and levels stays null if it never does.
        GameDynamoDBProvider.Instance.GetFriendProgress(userId, -1, list => levels = list.Select(p => p.levelId).ToArray(), null);
        EngineLoop.Run(0.5f);
        return levels;
    }

    [Fact]
    public void Fps_display_shows_the_frame_rate()
    {
        SceneManager.LoadScene(Player.DebugScenes.RunesQuestDemo);
        EngineLoop.Run(3f);
        // Substring(12) skips the 12 characters of label "FPS: ", and the closing quote is trimmed
        // before the number is parsed.
        string label = GUI.Drawn.Single(l => l.StartsWith("label \"FPS: "));
        // 50 frames a simulated second; the script counts the frame that closes its window too.
        Assert.InRange(int.Parse(label.Substring(12).TrimEnd('"')), 50, 52);
    }

    [Fact]
    public void Remote_test_scene_signs_in_synchronizes_reads_mail_and_sends_lives_through_the_server()
    {
        // A fresh start with no login listeners left by earlier tests' objects; the server keeps mail from Ann.
        string users = Path.Combine(TestWorld.Fresh(), "server", "users");
        // Every static delegate field of SocialNetwork is cleared through reflection, so listeners
        // attached by objects from earlier tests cannot react to this login.
        foreach (var field in typeof(SocialNetwork).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                field.SetValue(null, null);
        Directory.CreateDirectory(users);
        // The server-side record for "me" starts with one inbox item of itemType 1 sent by another
        // user.
        File.WriteAllText(Path.Combine(users, "me.json"), "{\"Inbox\":[{\"itemType\":1,\"userId\":\"ann\"}]}");
        // Facebook is the network an earlier session's login left chosen; the scene's Login signs in to it.
        SocialNetwork.SetDefaultSocialNetwork("fb");
        Player.Program.Boot();
        // The user id is set after boot and before the Login click, which is when it is read.
        Environment.SetEnvironmentVariable("GAME_FB_USER_ID", "me");
        var log = new System.Collections.Generic.List<string>();
        Application.LogCallback onLog = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += onLog;
        // Reads the server's stored JSON for a user, or an empty string if that user has no file
        // yet.
        Func<string, string> user = id => File.Exists(Path.Combine(users, id + ".json")) ? File.ReadAllText(Path.Combine(users, id + ".json")) : "";

        Run("scene TestRemote", "click 1. Login");
        // Until waits for login to write a record with no pending bonus and the local balance; the
        // trailing comma keeps a balance of 30 from matching 300.
        TestWorld.Until(() => user("me").Contains("\"PendingBonus\":0") && user("me").Contains("\"Money\":" + GameDbController.Instance.GetMoney() + ","));
        Assert.Contains("\"AuthKey\":\"" + RemoteService.ServerAuthTocken + "\"", user("me"));
        Assert.Contains("gui label \"User id : me\"", Run("show"));
        // Thirty coins added locally must reach the server's Money only after Synchronize.
        GameDbController.Instance.AddMoney(30);
        Run("click 2. Sycnhronize");
        TestWorld.Until(() => user("me").Contains("\"Money\":" + GameDbController.Instance.GetMoney() + ","));
        Run("click 4. Get Mail");
        // Mail has arrived once this exact line has been logged, and the inbox then holds the
        // seeded item.
        TestWorld.Until(() => log.Contains("Mail getted. Inbox:"));
        Assert.Equal("ann", MailService.ActualMail.Inbox[0].UserId);
        Run("click 5. Request Lifes");
        // Requesting lives records both fixed user ids in the server's LifeRequestUsers, and
        // presenting them records the same ids in LifePresented.
        TestWorld.Until(() => user("me").Contains("\"LifeRequestUsers\":[\"10000001\",\"10000002\"]"));
        Run("click 5. Present Lifes");
        TestWorld.Until(() => user("me").Contains("\"LifePresented\":[\"10000001\",\"10000002\"]"));
        Application.logMessageReceived -= onLog;
        // The presented life appears in the inbox of 10000002 as an itemType 1 item from "me", and
        // the request appears in the Requests of 10000001.
        Assert.Contains("\"Inbox\":[{\"itemType\":1,\"userId\":\"me\"", user("10000002"));
        Assert.Contains("\"Requests\":[{\"itemType\":1,\"userId\":\"me\"", user("10000001"));
        Assert.Contains("id : 10000002", log);
    }
}
