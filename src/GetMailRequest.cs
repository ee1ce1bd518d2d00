/*
 * Loads the user's whole mail snapshot from Mail.get and turns the reply into a Mail object. It
 * validates the raw text itself instead of calling CheckResponseIsError.
 */
using System;

public class GetMailRequest : BaseRemoteRequest
{
    private readonly Action<Mail> _onSuccess;
    private readonly Action _onError;

    public GetMailRequest(Action<Mail> onSuccess, Action onError)
    {
        _onSuccess = onSuccess;
        _onError = onError;
    }

    protected override string ServerUrl
    {
        get
        {
            return RemoteSettings.GetMailURL;
        }
    }

    protected override string Controller
    {
        get
        {
            return "Mail";
        }
    }

    protected override string Method
    {
        get
        {
            return "get";
        }
    }

    protected override void MakeRequest(RequestParams form)
    {
    }

    protected override void OnComplete(string result)
    {
        DebugUtils.Log("Get mail server response: " + result, DebugLevel.Debug);

        // The reply must be non-empty, start with "{", and contain "post", the node Mail's
        // constructor reads. It must not contain the text "error" anywhere. Failing any of these
        // calls _onError and builds nothing.
        if (string.IsNullOrEmpty(result) || result.Contains("error") || !result.StartsWith("{")
            || !result.Contains("post"))
        {
            UnityEngine.Debug.LogWarning("Get mail error: " + result);
            if (_onError != null)
            {
                _onError();
            }
            return;
        }

        Mail mail = new Mail(JSON.JsonDecode(result));
        if (_onSuccess != null)
        {
            _onSuccess(mail);
        }
    }
}
