using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    // The start: plays Unity's part. It registers the scenes, loads the bootstrap scene, runs
    // frames and reads typed commands from standard input, one a line (see README.md).
    public static class Program
    {
        public static int Main(string[] args)
        {
            Boot(demoUnlock: Environment.GetEnvironmentVariable("GAME_DEMO_UNLOCK") == "1");
            var shell = new Shell(Console.Out);
            string line;
            while (!shell.Stopped && (line = Console.ReadLine()) != null)
                shell.Execute(line);
            if (!shell.Stopped)
                shell.Execute("quit");
            return 0;
        }

        // Loads the bootstrap scene as Unity does at launch and lets it settle.
        public static void Boot(bool limitedGame = false, int loadsTimes = -1, bool demoUnlock = false)
        {
            ServerStart.Ensure();
            Scenes.Register(limitedGame, loadsTimes, demoUnlock);
            SceneManager.LoadScene(Scenes.Bootstrap);
            Shell.Run(Shell.SettleSeconds);
        }
    }
}
