/*
 * Exchanges a social-network access token and user id for a server auth key. The constructor
 * builds the form once. Execute queues a WWWRequestTask to the token-check URL. OnComplete sorts
 * the reply, passing the "authkey" value to the success callback or a message with the raw
 * response to the error callback.
 */
using System;
using UnityEngine;

public class AutorizeAccessTokenRequest : IRemoteRequest
{
    private Action<string> _onSuccess;
    private Action<string> _onError;
    private WWWForm _form;

    public AutorizeAccessTokenRequest(string token, string userId, Action<string> onSuccess, Action<string> onError)
    {
        _onSuccess = onSuccess;
        _onError = onError;

        // The form is built here rather than in Execute, so every Execute call posts the same
        // token and user id.
        _form = new WWWForm();
        _form.AddField("token", token);
        _form.AddField("user_id", userId);
    }

    public void Execute()
    {
        var www = new WWWRequestTask(RemoteSettings.CheckTockenURL, _form, OnComplete);
        TaskManager.Instance.AddTask(www);
    }

    private void OnComplete(string result)
    {
        DebugUtils.Log("Autorize token server response: " + result, DebugLevel.Debug);
        // A reply without the text "authkey" is treated as an error before any JSON parsing, so
        // the parse below only runs on likely successes.
        if (RequestHelper.IsErrorResponse(result) || !result.Contains("authkey"))
        {
            if (_onError != null)
                _onError("Autorize token error: " + RequestHelper.GetResponseErrorCode(result) + " \n\n Response: " + result);
            return;
        }
        try
        {
            var decoded = JsonUtils.ForceGetHashtable(JSON.JsonDecode(result));
            // A missing or non-numeric "success" throws and lands in the catch. Only values above
            // zero count as success: "1" passes, while "0" goes to the error callback.
            var success = int.Parse(decoded["success"].ToString());
            if (success > 0)
            {
                if (_onSuccess != null)
                    _onSuccess(decoded["authkey"].ToString());
            }
            else
            {
                if (_onError != null)
                    _onError("Autorize token error: success = false \n\n Response: " + result);
            }
        }
        catch (Exception e)
        {
            if (_onError != null)
                _onError("Autorize token exception: " + e + " \n\n Response: " + result);    
        }
        
    }

}
