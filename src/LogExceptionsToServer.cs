/*
 * Catches Unity errors and exceptions, builds a short header for each, and sends a report once per
 * distinct header per session. Reports pile up in a shared buffer, and each send carries the whole
 * buffer. The buffer is emptied only when the request reports success, so unsent text goes out
 * again with the next report. The object survives scene loads and unregisters its callback when
 * destroyed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class LogExceptionsToServer : MonoBehaviour
{
    /// <summary>
    /// Pending report text; replaced by an empty builder after a successful send.
    /// </summary>
    private StringBuilder _log = new StringBuilder();
    /// <summary>
    /// Headers already reported this session; a repeat of one is dropped before anything is logged.
    /// </summary>
    private readonly List<string> _sendedHeadersInSession = new List<string>();

    public const int MinHeaderLen = 10;
    public const int MaxHeaderLen = 50;

    private void Awake()
    {
        Application.RegisterLogCallback(HandleLog);
        DontDestroyOnLoad(this);
    }

    private void OnDestroy()
    {
        Application.RegisterLogCallback(null);
    }

    private void HandleLog(string log, string stackTrace, LogType logType)
    {
        if (logType == LogType.Exception || logType == LogType.Error)
        {
            // With a stack trace longer than 10 characters, the header is its first line, capped
            // at 50 characters; otherwise the start of the message is used. A trace with no
            // newline is taken whole, up to the same cap.
            var lineEnd = stackTrace.IndexOf('\n');
            // Example: an 80-character trace whose first line is 30 characters gives "Exception: "
            // followed by those 30 characters.
            var header = logType + ": " + (stackTrace.Length > MinHeaderLen
                ? stackTrace.Substring(0, Mathf.Min(lineEnd < 0 ? stackTrace.Length : lineEnd, MaxHeaderLen))
                : log.Substring(0, Mathf.Min(log.Length, MaxHeaderLen)));

            if (_sendedHeadersInSession.Contains(header))
            {
                return;
            }
			
			// Added before the send, so a failed send does not allow the same header again; its
			// text stays in the buffer instead.
			_sendedHeadersInSession.Add(header);

            _log.AppendLine(BuildLogString(log, stackTrace));
            PushLog(header);
        }
    }

    /// <summary>
    /// Report text: timestamp and loaded scene; for the game scene also the level and active color
    /// policy; then the message and the stack trace.
    /// </summary>
    private string BuildLogString(string log, string stackTrace)
    {
        var res = new StringBuilder();
        res.Append(DateTime.Now);
        res.Append(" : Scene: ");
        res.Append(Application.loadedLevelName);
        if (Application.loadedLevelName == GUIStarter.GameSceneName)
        {
            res.Append(" ; Level: ");
            res.Append(GameplaySettings.Level);
            res.Append(" ; Policy: ");
            res.Append(CandyColorHelper.ActivePolicy.Name);
        }
        res.Append("\n\n Log: \n");
        res.Append(log);
        res.Append("\n\n StackTrace: \n");
        res.Append(stackTrace);
        res.Append("\n\n");

        return res.ToString();
    }

    private void PushLog(string header)
    {
        // Sends a snapshot of the whole buffer under this header.
        var logCopy = _log.ToString();
        if (logCopy.Length <= 0) return;

        new LogErrorRequest(header, logCopy,
            delegate(bool b)
            {
                if (b)
                {
                    _log = new StringBuilder();
                }
            }).Execute();
    }
}
