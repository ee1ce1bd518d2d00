/*
 * Posts an error code and log text to the log server, together with the bundle version, device
 * model and user id. It reports a success flag to an optional callback.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using System;

public class LogErrorRequest : IRemoteRequest
{
    private string _code;
    private string _text;
    private Action<bool> _callback;


    public LogErrorRequest(string code, string text, Action<bool> callback = null)
    {
        _code = code;
        _text = text;
        _callback = callback;
    }

    public void Execute()
    {
        var form = new WWWForm();
        form.AddField("error_msg", _code);
        form.AddField("log", _text);
        form.AddField("flash_version", TrackedBundleVersion.current.version);
        form.AddField("user_agent", SystemInfo.deviceModel);
        var userId = SocialNetwork.Get.UserId;
        if (string.IsNullOrEmpty(userId))
        {
            // Reports from a user with no social id are still sent, with user id "0" rather than
            // without the field.
            userId = "0";
        }
        form.AddField("user_id", userId);

        var www = new WWWRequestTask(RemoteSettings.LogServerURL, form, OnComplete);
        TaskManager.Instance.AddTask(www);
    }

    private void OnComplete(string s)
    {
        if (_callback != null)
        {
            // An empty reply counts as success. Only a reply containing "error" reports false.
            var success = string.IsNullOrEmpty(s) || !s.Contains("error");
            _callback(success);
        }
    }
}
