using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace Player
{
    // The game's server addresses come from the setting GAME_SERVER_URL (src/RemoteSettings.cs). When it is not
    // set, the server stand-in (stubs/Server) starts in this process on GAME_DATA_DIR/server, serving the levels
    // bundle (the levels of Resources/Metadata/Levels in a zip) and the version file (the game's own version).
    public static class ServerStart
    {
        public const string LevelsBundle = "files/levels.unity3d";
        public const string VersionFile = "files/version.txt";

        public static string Url
        {
            get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL"); }
        }

        public static void Ensure()
        {
            if (!string.IsNullOrEmpty(Url))
                return;
            string dir = Path.Combine(Application.persistentDataPath, "server");
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.Start(dir));
            Publish(dir);
        }

        public static void Publish(string dir)
        {
            string bundle = Path.Combine(dir, LevelsBundle);
            if (!File.Exists(bundle))
                ZipFile.CreateFromDirectory(Path.Combine(AppContext.BaseDirectory, "Resources", "Metadata", "Levels"), bundle);
            string version = Path.Combine(dir, VersionFile);
            if (!File.Exists(version))
                File.WriteAllText(version, TrackedBundleVersion.current.version);
        }
    }
}
