/*
 * Singleton that drives server authorization and start-up synchronization. Without a stored server
 * token, Start waits for login or network readiness and then calls StartAuthorization; otherwise
 * it runs the init requests directly or after the ready event. StartAuthorization swaps the social
 * access token for a server token kept in PlayerPrefs and then runs the init requests.
 * OnSycnhronized is raised only after both the game-state sync and the friend-profile fetch have
 * reported. A coroutine checks mail every 60 seconds.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class RemoteService : SingletonGameObject
{
    public const string ServerAuthTokenKey = "ServerAuthTokenKey";
    public const string AuthorizedUserIdKey = "AuthorizedUserVKIdKey";
    /// <summary>
    /// Static and filled by OnAllFriendsGetted. It is null until the first friend list arrives.
    /// </summary>
    private static SocialUserInfo[] _allFriends;

    public static string ServerAuthTocken
    {
        // Returns null when no token has been stored.
        get { return PlayerPrefs.GetString(ServerAuthTokenKey, null); }
    }

    public static bool IsServerAutorized
    {
        // Needs both a stored token and a live social login, so a token left over after a social
        // logout does not count.
        get { return !string.IsNullOrEmpty(ServerAuthTocken) && SocialNetwork.Get.IsLoggedIn; }
    }

    public static bool IsServerAvailable
    {
        get { return IsServerAutorized && Application.internetReachability != NetworkReachability.NotReachable; }
    }

    /// <summary>
    /// These flags are only ever set to true. Together they gate CallOnSycnhronizedEvent.
    /// </summary>
    bool _serverSycned;
    bool _vkSycned;

    public static event Action OnSycnhronized;

    public static SocialUserInfo[] FriendsProfiles
    {
        get { return _allFriends; }
    }

    void Start()
    {
        SyncGameService.Instance.OnGetAppFriends += OnOnGetAppFriends;
        SyncGameService.Instance.OnSycnhronized += OnGameStateSycnhronized;
        SocialNetwork.OnAccessTokenExpired += networkId =>
        {
            LogOut();
        };

        // Three start paths: not logged in waits for authorization; logged in but not ready waits
        // for readiness and then authorizes; already authorized runs the init requests now or once
        // the network is ready.
        if (!IsServerAutorized)
        {
            if (!SocialNetwork.Get.IsLoggedIn)
            {
                SocialNetwork.OnUserAuthorized += SocialNetworkOnOnUserAuthorized;
            }
            else
            {
                if (SocialNetwork.Get.IsReady)
                    StartAuthorization();
                else
                {
                    SocialNetwork.OnSocialNetworkReady += OnSocialNetworkReadyAuthorize;
                }
            }  
        }
        else
        {
            if (SocialNetwork.Get.IsReady)
                RunInitRequests();
            else
            {
                SocialNetwork.OnSocialNetworkReady += OnSocialNetworkReadyInitRequests;
            }
        }
        StartCoroutine("UpdateCorotine");
    }

    private void OnSocialNetworkReadyInitRequests(string networkId)
    {
        // The handler unsubscribes itself first, so a later ready event does not run the init
        // requests again.
        SocialNetwork.OnSocialNetworkReady -= OnSocialNetworkReadyInitRequests;
        RunInitRequests();
    }

    private void OnSocialNetworkReadyAuthorize(string networkId)
    {
        SocialNetwork.OnSocialNetworkReady -= OnSocialNetworkReadyAuthorize;
        StartAuthorization();
    }

    private void SocialNetworkOnOnUserAuthorized(string networkId, string userId)
    {
        SocialNetwork.OnUserAuthorized -= SocialNetworkOnOnUserAuthorized;
        StartAuthorization();
        Statistic.SocialConnected(userId);
    }

    protected void OnDestroy()
    {
        GameDbController.Instance.CloseAll();
    }

    public static void LogOut()
    {
        var instance = FindObjectOfType<RemoteService>();
        SocialNetwork.Get.LogOut();
        MailService.ActualMail = null;
        PlayerPrefs.DeleteKey(ServerAuthTokenKey);
        // Re-subscribing means the next social login runs StartAuthorization again. The handler
        // removes itself after one call.
        SocialNetwork.OnUserAuthorized += instance.SocialNetworkOnOnUserAuthorized;
        Statistic.SocialLogOut();
        // Clearing the token alone does not force a full resync; this flag requests one from
        // SyncGameService.
        SyncGameService.Instance.NeedFullSycnhronisation = true;
    }

    private IEnumerator UpdateCorotine()
    {
        while (true)
        {
            // The wait comes before the check, so the first mail fetch happens no sooner than 60
            // seconds after Start. Mail is fetched only when the server is available, no update is
            // in progress, and mail is missing or out of date.
            yield return new WaitForSeconds(60);
            if (IsServerAvailable && !MailService.InUpdating && (MailService.ActualMail == null || MailService.MailIsOutOfDate))
            {
                MailService.GetMail(null);
            }
        }
    }

    #region Requests
    private void RunInitRequests()
    {
        SyncGameService.Instance.Synchronize();
        SocialNetwork.Get.GetAllFriends(OnAllFriendsGetted, RemoteSettings.AllFriendsLimit);
    }
    public static void RequestNewFriends()
    {
        var instance = FindObjectOfType<RemoteService>();
        SocialNetwork.Get.GetAllFriends(instance.OnAllFriendsGetted, RemoteSettings.AllFriendsLimit);
    }

    private void StartAuthorization()
    {
        // If a different social user was authorized before, local lives and progress are reset
        // before the new token is requested. For example, stored id "A" and current id "B" gives
        // extra lives 0, lives set to max, and progress cleared. With no stored id nothing is
        // reset.
        if (PlayerPrefs.HasKey(AuthorizedUserIdKey) &&
            SocialNetwork.Get.UserId != PlayerPrefs.GetString(AuthorizedUserIdKey))
        {
            PlayerLifes.SetExtraLifes(0);
            PlayerLifes.Lifes = PlayerLifes.LifesMax;
            GameDbController.Instance.ClearProgress();
        }

        var request = new AutorizeAccessTokenRequest(SocialNetwork.Get.AccessToken, SocialNetwork.Get.UserId,
            autorizeToken =>
            {
                // The token and user id are saved before RunInitRequests, so IsServerAutorized
                // already holds while the init requests run.
                PlayerPrefs.SetString(ServerAuthTokenKey, autorizeToken);   
                PlayerPrefs.SetString(AuthorizedUserIdKey, SocialNetwork.Get.UserId);
                RunInitRequests();
            }, Debug.LogError);
        request.Execute();
    }

    private void OnOnGetAppFriends(string[] ids)
    {
        // The profile request covers the app friends plus the current user, appended last. For
        // example, 3 ids give an array of 4.
        var array = new string[ids.Length + 1];
        Array.Copy(ids, array, ids.Length);
        array[ids.Length] = SocialNetwork.Get.UserId;
        SocialNetwork.Get.GetUserProfiles(array, OnUserProfilesGetted,
            s =>
            {
                Debug.Log("GetUserProfiles error: " + s);
            });
    }

    private void OnUserProfilesGetted(SocialUserInfo[] profiles)
    {
        GameDbController.Instance.UpdateFriendInfos(profiles);
        _vkSycned = true;
        CallOnSycnhronizedEvent();
    }

    private void OnAllFriendsGetted(SocialUserInfo[] socialUserInfos)
    {
        _allFriends = socialUserInfos;
    }

    private void OnGameStateSycnhronized()
    {
        _serverSycned = true;
        CallOnSycnhronizedEvent();
    }
    private void CallOnSycnhronizedEvent()
    {
        // Both flags stay true, so after the first firing every later completion raises the event
        // again.
        if (_serverSycned && _vkSycned && OnSycnhronized != null)
        {
            OnSycnhronized();
        }
    }
    #endregion
}
