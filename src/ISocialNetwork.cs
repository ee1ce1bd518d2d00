using System;

/// <summary>
/// One social network behind a common contract. Subscribe to the events before calling Autorize,
/// because the outcome arrives only through them.
/// </summary>
public interface ISocialNetwork
{
    /// <summary>
    /// Autorization is completed and provider return auth token
    /// </summary>
    event Action<string> OnUserAuthorized;

    /// <summary>
    /// Autorization failed
    /// </summary>
    event Action OnUserAuthorizationFailed;

    /// <summary>
    /// User is logged in social network
    /// </summary>
    event Action SocialNetworkReady;

    /// <summary>
    /// Authorization token is expired. Need to relogin user
    /// </summary>
    event Action AccessTokenExpired;

    /// <summary>
    /// True if initialization is done
    /// </summary>
    bool IsReady { get; }

    /// <summary>
    /// Return string of current platform. Needs to distinguish equals ids for players in different social network
    /// Example: facebook, ok, twitter
    /// </summary>
    string Platform { get; }

    /// <summary>
    /// Social network appi
    /// </summary>
    string AppId { get; }

    /// <summary>
    /// Start authorozation process
    /// </summary>
    void Autorize();

    /// <summary>
    /// Log out player
    /// </summary>
    void LogOut();

    /// <summary>
    /// Request user's profiles from social network
    /// </summary>
    /// <param name="ids"></param>
    /// <param name="onSuccess"></param>
    /// <param name="onError"></param>
    void GetUserProfiles(string[] ids, Action<SocialUserInfo[]> onSuccess, Action<string> onError = null);

    /// <summary>
    /// Return app friends
    /// </summary>
    /// <param name="onSuccess"></param>
    /// <param name="onError"></param>
    void GetAppFriends(Action<string[]> onSuccess, Action<string> onError = null);

    /// <summary>
    /// Returns all social network frinds, which don't have application installed
    /// </summary>
    /// <param name="onSuccess"></param>
    /// <param name="limit">Max count of friend IDs</param>
    /// <param name="onError"></param>
    void GetAllFriends(Action<SocialUserInfo[]> onSuccess, int limit = -1, Action<string> onError = null);

    /// <summary>
    /// Получить список озлайн друзей (необходимо по условиям некоторых сетей)
    /// </summary>
    /// <param name="onSuccess"></param>
    /// <param name="limit">Лимит получаемых</param>
    /// <param name="mobileOnly">Только играющие с мобильного</param>
    /// <param name="onError"></param>
    void GetOnlineFriends(Action<string[]> onSuccess, int limit = -1, bool mobileOnly = false, Action<string> onError = null);

    /// <summary>
    /// The callback receives a string result from the network; its meaning depends on the
    /// implementation.
    /// </summary>
    void PostToWall(string message, string url, Action<string> callback);
    /// <summary>
    /// The key is sent with the request, and type marks it as an invite or a plain request.
    /// </summary>
    void SendAppRequest(string userId, string text, string key, AppRequestType type, Action<string> callback, Action<string> onError = null);

    /// <summary>
    /// Id of current player
    /// </summary>
    string UserId { get; }

    /// <summary>
    /// Auhorization token for current user
    /// </summary>
    string AccessToken { get; }

    /// <summary>
    /// True if user is logged in
    /// </summary>
    bool IsLoggedIn { get; }

    /// <summary>
    /// Shows the invite friends dialog. Not all social networks are supporting it
    /// </summary>
    /// <param name="marketUrl">Market URL.</param>
    /// <param name="imageUrl">Image URL.</param>
    /// <param name="callback">Callback.</param>
    void ShowInviteFriendsDialog(string marketUrl, string imageUrl, Action<bool> callback);
}
