// Stand-in for Unity's UnityEngine.Application: data folder (GAME_DATA_DIR), device facts, the log callbacks
// that Debug raises, and the legacy level names that now go through SceneManager.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Belarusian = 5, English = 10, Russian = 30, Ukrainian = 38, Unknown = 42 }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        static LogCallback legacyCallback;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// identifier, internetReachability and systemLanguage return fixed values here; Unity
        /// reports the build's bundle identifier, the device's current network state and the system
        /// language.
        /// </summary>
        public static string identifier { get { return "com.example.puzzlegame"; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
        public static bool isLoadingLevel { get { return SceneManager.IsLoading; } }

        /// <summary>
        /// OpenURL only writes a log line here, where Unity hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void Quit() { EngineLoop.RequestQuit(); }

        [Obsolete("Use Application.logMessageReceived")]
        public static void RegisterLogCallback(LogCallback handler) { legacyCallback = handler; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            legacyCallback?.Invoke(condition, stackTrace, type);
        }

        internal static bool HasLogHandlers { get { return logMessageReceived != null || legacyCallback != null; } }
    }
}
