/*
 * Wraps the Facebook SDK behind the ISocialNetwork interface as a lazily created singleton,
 * tracking login with an in-memory ready flag plus a login flag persisted in PlayerPrefs. The
 * constructor subscribes to FBBridge login results, then initialises the SDK or reuses an existing
 * initialisation, and either path can mark the network ready and raise SocialNetworkReady. Friend
 * and profile queries go through FB.API Graph requests whose raw JSON is parsed by FBUsersParser,
 * with SDK errors and parse exceptions both routed to ProcessApiError.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FBSocialNetwork : ISocialNetwork
{

    #region Constants 

    public const string SoicalNetworkId = "fb";

    /// <summary>
    /// PlayerPrefs key whose value is 1 after a successful login and 0 after LogOut, so the login
    /// state survives app restarts.
    /// </summary>
    private const string FBLogginedStatusKey = "FBLogginedStatusKey";
    #endregion

    #region Fields 

    private bool _isReady;

    public static ISocialNetwork _instance;

    #endregion

    #region Events 

    public event Action<string> OnUserAuthorized;

    public event Action OnUserAuthorizationFailed;

    public event Action SocialNetworkReady;

    public event Action AccessTokenExpired;

    #endregion

    #region Properties 

    public static ISocialNetwork Instance
    {
        get
        {
            // Created on first access; the private constructor is reached only through here.
            return _instance ?? (_instance = new FBSocialNetwork());
        }
    }
    #endregion

    private FBSocialNetwork()
    { 
        // Subscribed before SDK initialisation so a login result is not missed. On success the
        // user id is read from the current access token before SocialNetworkReady fires; on
        // failure the ready flag and stored login flag are left as they were.
        FBBridge.LoginCallback += (status) =>
        {
            if (status)
            {
                _isReady = true;

                PlayerPrefs.SetInt(FBLogginedStatusKey, 1);
                if (OnUserAuthorized != null)
                {
                    OnUserAuthorized(Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
                }
                if (SocialNetworkReady != null)
                {
                    SocialNetworkReady();
                }
            }
            else
            {
                if (OnUserAuthorizationFailed != null)
                {
                    OnUserAuthorizationFailed();
                }
            }
        };

        if (FB.IsInitialized)
        {
            OnInitComplete();
        }
        else
        {
            FB.Init(OnInitComplete);
        }
    }

    private void OnInitComplete()
    {
        FB.ActivateApp();
        // At this point _isReady is still false, so IsLoggedIn depends only on the stored
        // PlayerPrefs flag, letting a previous session count as ready at startup.
        if (IsLoggedIn)
        {
            _isReady = true;
            if (SocialNetworkReady != null)
            {
                SocialNetworkReady();
            }
        }
    }

    #region ISocialNetwork implementation 

    public bool IsReady
    {
        get
        {
            return _isReady;
        }
    }

    public string Platform
    {
        get
        {
            return SoicalNetworkId;
        }
    }

    public string AppId
    {
        get
        {
            return FB.AppId;
        }
    }

    public string UserId
    {
        get
        {
            return Facebook.Unity.AccessToken.CurrentAccessToken == null ? null : Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
        }
    }

    public string AccessToken
    {
        get
        {
            return Facebook.Unity.AccessToken.CurrentAccessToken == null ? null : Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
        }
    }

    public bool IsLoggedIn
    {
        get
        {
            // Before ready, only the stored flag matters: flag 1 with _isReady false gives true.
            // Once ready, the SDK must also report a login: _isReady true, FB.IsLoggedIn false
            // gives false even with flag 1.
            return (!_isReady || FB.IsLoggedIn) && PlayerPrefs.GetInt(FBLogginedStatusKey, 0) != 0;
        }
    }

    public void SendAppRequest(string userId, string text, string key, AppRequestType type, Action<string> callback, Action<string> onError = null)
    {
    }

    /// <summary>
    /// Does nothing until the SDK is initialised; the outcome arrives through the LoginCallback
    /// subscribed in the constructor.
    /// </summary>
    public void Autorize()
    {
        if (!FB.IsInitialized)
        {
            return;
        }
        FBBridge.Authorize();
    }

    public void LogOut()
    {
        if (!FB.IsInitialized)
        {
            return;
        }
        FB.LogOut();
        // Clearing the stored flag makes IsLoggedIn false from now on until a successful login
        // sets it again.
        PlayerPrefs.SetInt(FBLogginedStatusKey, 0);
    }

    public void GetUserProfiles(string[] ids, Action<SocialUserInfo[]> onSuccess, Action<string> onError = null)
    {
        if (!FB.IsInitialized)
        {
            return;
        }
        // Fetches the whole friend list with no limit and filters it locally to the requested ids.
        // If ids includes the current user, the query also asks for the user's own name and
        // picture fields.
        GetAllFriendsInternal(
            (infos) => {
                List<SocialUserInfo> result = new List<SocialUserInfo>();
                foreach (var info in infos)
                {
                    if (System.Linq.Enumerable.Contains(ids, info.Id))
                    {
                        result.Add(info);
                    }
                }
                onSuccess(result.ToArray());
            },
            -1,
            onError,
            System.Linq.Enumerable.Contains(ids, UserId)
        );
    }

    public void GetAllFriends(Action<SocialUserInfo[]> onSuccess, int limit = -1, Action<string> onError = null)
    {
        GetAllFriendsInternal(onSuccess, limit, onError);
    }

    private void GetAllFriendsInternal(Action<SocialUserInfo[]> onSuccess, int limit = -1, Action<string> onError = null, bool withUser = false)
    {
        if (!FB.IsInitialized)
        {
            return;
        }
        // With limit 50 and withUser false the path is
        // "/me?fields=friends.limit(50).fields(id,first_name,last_name,picture.height(100).width(100))";
        // a limit of zero or less drops the limit clause.
        FB.API(
            "/me?fields=friends" + (limit > 0 ? ".limit(" + limit + ")" : "") + ".fields(id,first_name,last_name,picture.height(100).width(100))"
             + (withUser ? ",first_name,last_name,picture.height(100).width(100)" : "")
            ,
            Facebook.Unity.HttpMethod.GET,
            (result) =>
            {
                if (string.IsNullOrEmpty(result.Error))
                {
                    // A parse exception is reported through onError rather than thrown out of the
                    // SDK callback.
                    try
                    {
                        onSuccess(FBUsersParser.ParseUsers(result.RawResult));
                    }
                    catch (Exception e)
                    {
                        ProcessApiError(e.ToString(), onError);
                    }
                }
                else
                {
                    ProcessApiError(result.Error, onError);
                }
            }
        );
    }

    public void GetAppFriends(Action<string[]> onSuccess, Action<string> onError = null)
    {
        if (!FB.IsInitialized)
        {
            return;
        }
        // Requests only friend ids, which FBUsersParser turns into a string array.
        FB.API(
            "/me?fields=friends.fields(id)",
            Facebook.Unity.HttpMethod.GET,
            (result) =>
            {
                if (string.IsNullOrEmpty(result.Error))
                {
                    try
                    {
                        onSuccess(FBUsersParser.ParseUserIds(result.RawResult));
                    }
                    catch (Exception e)
                    {
                        ProcessApiError(e.ToString(), onError);
                    }
                }
                else
                {
                    ProcessApiError(result.Error, onError);
                }
            }
        );
    }

    public void GetOnlineFriends(Action<string[]> onSuccess, int limit = -1, bool mobileOnly = false, Action<string> onError = null)
    {
    }

    public void PostToWall(string message, string url, Action<string> callback)
    {
    }

    public void ShowInviteFriendsDialog(string marketUrl, string imageUrl, Action<bool> callback)
    {
        FB.AppRequest(
            Translator.Translate("fb_invite_msg"),
            null,
            null,
            null,
            null,
            "",
            Translator.Translate("fb_invite_title"),
            result =>
            {
                // Success is reported as true exactly when the SDK result carries no error; the
                // error text is logged after the callback runs.
                callback(string.IsNullOrEmpty(result.Error));
                if (!string.IsNullOrEmpty(result.Error))
                {
                    Debug.LogError(result.Error);
                }
            }
        );
    }
    #endregion

    /// <summary>
    /// Every Graph error path ends here: it is logged, then passed to the caller's error callback
    /// when one was supplied.
    /// </summary>
    private void ProcessApiError(string error, Action<string> callback = null)
    {
        Debug.LogError("FB API Error: " + error);
        if (callback != null)
        {
            callback(error);
        }
    }
}
