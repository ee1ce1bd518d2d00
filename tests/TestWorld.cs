using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Each test starts from an empty engine world with its own saved-state folder. The last test's
// objects are destroyed as Unity ends play (OnDestroy runs, so singletons let go), and the
// game's plain singletons that hold the last folder's database or tutorial, and the signed-in
// Facebook user, let go too; the device has no ad.
public static class TestWorld
{
    public static string Fresh()
    {
        foreach (var root in EngineLoop.RootObjects.ToList())
            UnityEngine.Object.DestroyImmediate(root);
        EngineLoop.Reset();
        // A sync thread of the last test may have made the action queue while the world was being
        // emptied, so that it is neither live nor destroyed; it is let go, and the next use makes a live one.
        typeof(ActionQueue).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        UnityEngine.Random.InitState(1);
        Facebook.Unity.FB.LogOut();
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        Environment.SetEnvironmentVariable("GAME_AD_RESULT", null);
        PlayerPrefs.Reload();
        GameDbController.Instance.CloseAll();
        TutorManager.Instance.Clear();
        return dir;
    }

    // What answers on another thread (the server stand-in) does so in real time: frames run until
    // it has, for 20 seconds at most.
    public static void Until(Func<bool> done)
    {
        var end = DateTime.UtcNow.AddSeconds(20);
        while (!done() && DateTime.UtcNow < end)
        {
            EngineLoop.Frame();
            Thread.Sleep(1);
        }
        Assert.True(done());
    }
}
