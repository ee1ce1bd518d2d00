/*
 * Gives lives to the listed users through Mail.presentLife. The reply's "sendedUsers" array, the
 * users the server reports as sent, is passed to _onSuccess as a string array. Request and reply
 * handling mirror GetLifeRequest.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class PresentLifeRequest : BaseRemoteRequest
{
	/// <summary>
	/// Enumerated when MakeRequest runs, not at construction.
	/// </summary>
	private IEnumerable<string> _ids;
	
	private Action<string[]> _onSuccess;

	private Action _onError;

	public PresentLifeRequest(IEnumerable<string> ids, Action<string[]> onSuccess, Action onError) 
	{
        _ids = ids;
        _onSuccess = onSuccess;
        _onError = onError;
    }

    protected override string ServerUrl
    {
        get
        {
            return RemoteSettings.PresentLifeURL;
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
            return "presentLife";
        }
    }

    protected override void MakeRequest(RequestParams form)
    {
        // Ids are posted as p[userIds][0], p[userIds][1] and so on, in enumeration order.
        PostRequestBuilder.AddArrayToForm(form, _ids, "userIds");
    }

    protected override void OnComplete(string result)
    {
        DebugUtils.Log("Present life server response: " + result, DebugLevel.Debug);

        // After this check the reply is not tested for a "success" flag. Any reply that gets past
        // it reaches _onSuccess.
        if (CheckResponseIsError(result, _onError))
        {
            UnityEngine.Debug.LogWarning("Get mail error: " + result);
            return;
        }

        Hashtable table = JsonUtils.ForceGetHashtable(JSON.JsonDecode(result));
        
        List<string> users = new List<string>(); 
        // A missing "sendedUsers" key leaves the list empty, so _onSuccess receives an empty
        // array.
        JsonUtils.ParseStringArray(table, "sendedUsers", users);

        if (_onSuccess != null)
        {
            _onSuccess(users.ToArray());
        }
    }
}
