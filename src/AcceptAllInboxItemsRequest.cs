/*
 * Accepts every inbox entry in one server call to the Mail controller's acceptItemAll method. It
 * posts no parameters of its own. A reply that CheckResponseIsError does not flag is decoded, and
 * its "success" flag decides which callback runs. On success, the granted lives and awards are
 * wrapped in an AcceptedMailItemInfo and passed to _onSuccess.
 */
using System;

public class AcceptAllInboxItemsRequest : BaseRemoteRequest
{
    private readonly Action<AcceptedMailItemInfo> _onSuccess;
    private readonly Action _onError;
    

    public AcceptAllInboxItemsRequest(Action<AcceptedMailItemInfo> onSuccess, Action onError)
    {
        _onSuccess = onSuccess;
        _onError = onError;
    }

    protected override string ServerUrl
    {
        get
        {
            return RemoteSettings.AcceptAllItemsRequestsURL;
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
            return "acceptItemAll";
        }
    }

    /// <summary>
    /// Adds no fields. The server identifies this call only by its controller and method names.
    /// </summary>
    protected override void MakeRequest(RequestParams form)
    {
    }

    protected override void OnComplete(string result)
    {
        DebugUtils.Log("Accept all items server response: " + result, DebugLevel.Debug);

        if (CheckResponseIsError(result, _onError))
        {
            UnityEngine.Debug.LogWarning("Get mail error: " + result);
            return;
        }
        

        object obj = JSON.JsonDecode(result);
        // A missing "success" key defaults to 0, so both {"success":0} and {} take the error
        // branch. A non-numeric value makes int.Parse throw.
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
