/*
 * Appends each log message with its type to one string and draws it in a full-screen label on
 * every GUI pass, keeping only the newest 4000 characters.
 */
using UnityEngine;

/// <summary>
/// On-screen view of the latest log messages, on its own "LogGameObject".
/// </summary>
public class LogConsole : MonoBehaviour
{
    private const int MaxLength = 4000;
    private string _text = "";

    public static void Initialize()
    {
        new GameObject("LogGameObject").AddComponent<LogConsole>();
    }

    private void OnEnable()
    {
        // Listens only while enabled and unhooks on disable, so the static event keeps no handler
        // for a disabled console.
        Application.logMessageReceived += OnLog;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= OnLog;
    }

    private void OnLog(string message, string stackTrace, LogType type)
    {
        _text += type + ": " + message + "\n";
        if (_text.Length > MaxLength)
        {
            // Drops the oldest text, so 4100 characters lose their first 100. Stack traces are
            // never kept.
            _text = _text.Substring(_text.Length - MaxLength);
        }
    }

    private void OnGUI()
    {
        GUI.Label(new Rect(0, 0, Screen.width, Screen.height), _text);
    }
}
