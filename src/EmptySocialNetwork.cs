/*
 * Acts as the network when no network id is stored. It reports an empty platform and app id, no
 * user or token, and is neither logged in nor ready. Every request method returns without doing
 * anything, so the callbacks passed to them are never invoked. None of the four events is raised
 * from this class.
 */
using System;

public class EmptySocialNetwork : ISocialNetwork
{
    /// <summary>
    /// The empty id is also the PlayerPrefs default in SocialNetwork, so an unset choice resolves
    /// to this class.
    /// </summary>
    public const string EmptySocialNetworkId = "";
    public event Action<string> OnUserAuthorized;
    public event Action OnUserAuthorizationFailed;
    public event Action SocialNetworkReady;
    public event Action AccessTokenExpired;

    public string Platform
    {
        get { return EmptySocialNetworkId; }
    }

    public string AppId
    {
        get { return EmptySocialNetworkId; }
    }

    public string UserId
    {
        get { return null; }
    }

    public string AccessToken
    {
        get { return null; }
    }

    public bool IsLoggedIn
    {
        get { return false; }
    }

    public bool IsReady
    {
        get { return false; }
    }

    public void SendAppRequest(string userId, string text, string key, AppRequestType type, Action<string> callback, Action<string> onError = null)
    {
    }

    public void PostToWall(string message, string url, Action<string> callback)
    {
    }

    public void GetOnlineFriends(Action<string[]> onSuccess, int limit = -1, bool mobileOnly = false, Action<string> onError = null)
    {
    }

    public void GetAllFriends(Action<SocialUserInfo[]> onSuccess, int limit = -1, Action<string> onError = null)
    {
    }

    public void GetAppFriends(Action<string[]> onSuccess, Action<string> onError = null)
    {
    }

    public void LogOut()
    {
    }

    public void GetUserProfiles(string[] ids, Action<SocialUserInfo[]> onSuccess, Action<string> onError = null)
    {
    }

    public void Autorize()
    {
    }

    public void ShowInviteFriendsDialog(string marketUrl, string imageUrl, Action<bool> callback)
    {
    }
}
