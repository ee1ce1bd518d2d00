/*
 * Asks the listed users for lives through Mail.requestLife. The server's "sendedUsers" array, the
 * ids it reports as sent, is handed to _onSuccess as a string array.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class GetLifeRequest : BaseRemoteRequest
{
	/// <summary>
	/// Enumerated when MakeRequest runs. A lazy sequence is evaluated at that point, not at
	/// construction.
	/// </summary>
	private IEnumerable<string> _ids;
	
	private Action<string[]> _onSuccess;

	private Action _onError;

	public GetLifeRequest(IEnumerable<string> ids, Action<string[]> onSuccess, Action onError)
	{
        _ids = ids;
        _onSuccess = onSuccess;
        _onError = onError;
    }

    protected override string ServerUrl
    {
        get
        {
            return RemoteSettings.RequestLifeURL;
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
            return "requestLife";
        }
    }

    protected override void MakeRequest(RequestParams form)
    {
		// Each id gets an indexed key. For example, ids ["a","b"] become p[userIds][0]=a and
		// p[userIds][1]=b.
		PostRequestBuilder.AddArrayToForm(form, _ids, "userIds");
	}

    protected override void OnComplete(string result)
    {
        DebugUtils.Log("Request life server response: " + result, DebugLevel.Debug);

        if (CheckResponseIsError(result, _onError))
        {
            UnityEngine.Debug.LogWarning("Get mail error: " + result);
            return;
        }

        Hashtable table = JsonUtils.ForceGetHashtable(JSON.JsonDecode(result));	
       
		List<string> users = new List<string>();
	    // A reply without "sendedUsers" leaves the list empty, so _onSuccess receives an empty
	    // array rather than null.
	    JsonUtils.ParseStringArray(table, "sendedUsers", users);

        if (_onSuccess != null)
        {
	    	_onSuccess(users.ToArray());
	    }
    }
}
