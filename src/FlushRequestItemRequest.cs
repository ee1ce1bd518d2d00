/*
 * Removes one pending request on the server through Mail.flushRequestItem. The request is
 * identified by sender, raw item type and request time. A reply that passes CheckResponseIsError
 * is decoded, and its "success" flag chooses between _onSuccess and _onError.
 */
using System;

public class FlushRequestItemRequest : BaseRemoteRequest
{
    /// <summary>
    /// The request to flush. Its fields are read only when MakeRequest builds the form.
    /// </summary>
    private MailRequest _mailRequest;
    private Action _onSuccess;
    private Action _onError;

    public FlushRequestItemRequest(MailRequest mailRequest, Action onSuccess, Action onError)
    {
        _mailRequest = mailRequest;
        _onSuccess = onSuccess;
        _onError = onError;
    }

    protected override string ServerUrl
    {
        get
        {
            return RemoteSettings.FlushItemRequestsURL;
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
            return "flushRequestItem";
        }
    }

    protected override void MakeRequest(RequestParams form)
    {
        // No item id is posted, unlike accepting an inbox entry. The triple of user, type and time
        // is all the server gets to find the request.
        PostRequestBuilder.AddParamToForm(form, "userId", _mailRequest.UserId);
        PostRequestBuilder.AddParamToForm(form, "itemType", _mailRequest._itemType);
        PostRequestBuilder.AddParamToForm(form, "time", _mailRequest.RequestTime);
    }

    protected override void OnComplete(string result)
    {
        DebugUtils.Log("Flush item server response: " + result, DebugLevel.Debug);

        if (CheckResponseIsError(result, _onError))
        {
            UnityEngine.Debug.LogWarning("Get mail error: " + result);
            return;
        }

        object obj = JSON.JsonDecode(result);
        // A missing or zero "success" value routes to _onError, even though CheckResponseIsError
        // passed the reply.
        if (JsonUtils.TryParseInt(JsonUtils.ForceGetHashtable(obj), "success", 0) == 1)
        {
            if (_onSuccess != null)
            {
                _onSuccess();
            }
        }
        else
        {
            if (_onError != null)
            {
                _onError();
            }
        }
    }
}
