// Stand-in for Unity's UnityEngine.Debug: writes "[Log] ...", "[Warning] ...", "[Error] ...", "[Exception] ..." to
// standard error and raises Application.logMessageReceived. isDebugBuild follows GAME_DEBUG_BUILD (1/true).
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Debug
    {
        [ThreadStatic] static bool inHandler;

        public static bool isDebugBuild
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD");
                return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context argument is ignored here and in the overloads below. In Unity it only links
        /// the message to that object in the Editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("[Exception] " + exception);
            Raise(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string tag = type == LogType.Log ? "Log" : type == LogType.Warning ? "Warning" : "Error";
            Console.Error.WriteLine("[" + tag + "] " + text);
            if (Application.HasLogHandlers)
                Raise(text, type == LogType.Error ? new StackTrace(2, false).ToString() : "", type);
        }

        static void Raise(string text, string stackTrace, LogType type)
        {
            if (inHandler) return;
            inHandler = true;
            try { Application.RaiseLog(text, stackTrace, type); }
            catch (Exception e) { Console.Error.WriteLine("[Exception] " + e); }
            finally { inHandler = false; }
        }
    }
}
