using System.IO;
using UnityEngine;

/// <summary>
/// Game log filtered by level: None (the default outside debug builds) is silent, otherwise
/// messages at or above DebugLevel are logged, and DebugInFile messages also go to the errors file.
/// </summary>
public static class DebugUtils
{
    public static DebugLevel DebugLevel { get; set; } = Debug.isDebugBuild ? DebugLevel.Debug : DebugLevel.None;

    public static string ErrorsLogFilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "errors.log"); }
    }

    public static void Log(string message, DebugLevel level)
    {
        if (DebugLevel == DebugLevel.None || level < DebugLevel)
        {
            return;
        }
        Debug.Log(message);
        if (level == DebugLevel.DebugInFile)
        {
            File.AppendAllText(ErrorsLogFilePath, message + "\n");
        }
    }

    /// <summary>
    /// Appends every error, assert and exception logged from now on to the errors file.
    /// </summary>
    public static void SetupLogCatching()
    {
        Application.logMessageReceived -= CatchLog;
        Application.logMessageReceived += CatchLog;
    }

    private static void CatchLog(string message, string stackTrace, LogType type)
    {
        if (type != LogType.Log && type != LogType.Warning)
        {
            File.AppendAllText(ErrorsLogFilePath, type + ": " + message + "\n" + stackTrace + "\n");
        }
    }
}
