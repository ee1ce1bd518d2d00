/*
 * Asks Mail.flushRequests to clear all pending requests. It sends no parameters. Unlike the accept
 * and single-flush requests, it does not read a "success" field.
 */
using System;

public class FlushAllRequestsRequest : BaseRemoteRequest
{
    private Action _onSuccess;
    private Action _onError;

    public FlushAllRequestsRequest(Action onSuccess, Action onError)
    {
        _onSuccess = onSuccess;
        _onError = onError;
    }

    protected override string ServerUrl
    {
        get
        {
            return RemoteSettings.FlushAllRequestsURL;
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
            return "flushRequests";
        }
    }

    protected override void MakeRequest(RequestParams form)
    {
    }

    protected override void OnComplete(string result)
    {
        DebugUtils.Log("Flush all items server response: " + result, DebugLevel.Debug);

        if (CheckResponseIsError(result, _onError))
        {
            UnityEngine.Debug.LogWarning("Get mail error: " + result);
            return;
        }

        // Any reply not flagged by CheckResponseIsError counts as success here. The reply body is
        // never decoded.
        if (_onSuccess != null)
        {
            _onSuccess();
        }
    }
}
