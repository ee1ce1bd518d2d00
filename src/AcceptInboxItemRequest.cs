/*
 * Accepts a single inbox entry through Mail.acceptItem. The entry is identified by its sender, raw
 * type, item id and time. Reply handling matches the accept-all request: only "success" equal to 1
 * builds an AcceptedMailItemInfo for _onSuccess, and any other reply not caught by
 * CheckResponseIsError calls _onError.
 */
using System;

public class AcceptInboxItemRequest : BaseRemoteRequest
{
    private readonly Action<AcceptedMailItemInfo> _onSuccess;
    private readonly Action _onError;
    /// <summary>
    /// The entry to accept. MakeRequest reads its fields when the form is built, not at
    /// construction.
    /// </summary>
    private readonly MailInbox _inboxItem;

    public AcceptInboxItemRequest(MailInbox inboxItem, Action<AcceptedMailItemInfo> onSuccess, Action onError)
    {
        _inboxItem = inboxItem;
        _onSuccess = onSuccess;
        _onError = onError;
    }

    protected override string ServerUrl
    {
        get
        {
            return RemoteSettings.AcceptInboxItemRequestsURL;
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
            return "acceptItem";
        }
    }

    protected override void MakeRequest(RequestParams form)
    {
		// Each value is nested by CreateDeepKey, so "userId" is posted as p[userId]. The raw
		// _itemType int is sent rather than the MailItemType enum.
		PostRequestBuilder.AddParamToForm(form, "userId", _inboxItem.UserId);
		PostRequestBuilder.AddParamToForm(form, "itemType", _inboxItem._itemType);
		PostRequestBuilder.AddParamToForm(form, "itemId", _inboxItem.ItemId);
		PostRequestBuilder.AddParamToForm(form, "time", _inboxItem.RequestTime);
	}

    protected override void OnComplete(string result)
    {
        DebugUtils.Log("Accept inbox item server response: " + result, DebugLevel.Debug);

        if (CheckResponseIsError(result, _onError))
        {
            UnityEngine.Debug.LogWarning("Get mail error: " + result);
            return;
        }

        object obj = JSON.JsonDecode(result);
        // Only an explicit 1 counts as success. A missing key falls back to 0 and goes to
        // _onError.
        if (JsonUtils.TryParseInt(JsonUtils.ForceGetHashtable(obj), "success", 0) == 1)
        {
            AcceptedMailItemInfo info = new AcceptedMailItemInfo(obj);
            if (_onSuccess != null)
            {
                _onSuccess(info);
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
