/*
 * Social-only counterpart of RemoteService that works without a server token. After login or
 * network readiness it fetches all friends and the app friends. App friends trigger a sync through
 * SyncGameDynamoDBService, a money bonus for friends not seen before on this device, and a profile
 * fetch, after which OnSycnhronized is raised. The first social connect can also grant a one-off
 * money award.
 */
using System;
using UnityEngine;

public class SocialRemoteService : SingletonGameObject
{
    private static SocialUserInfo[] _allFriends;
    private bool _socialSycned;
    /// <summary>
    /// Set only when the user was not logged in at Start and never cleared. New-friend bonuses
    /// therefore stay off for the rest of this instance's life.
    /// </summary>
    private bool _firsSocialConnect;
    /// <summary>
    /// One PlayerPrefs key per friend: this prefix plus the friend id.
    /// </summary>
    private const string UserBonusGainedPrefixKey = "UserBonusGainedPrefix_";
    public static SocialUserInfo[] FriendsProfiles
    {
        get { return _allFriends; }
    }

    public static event Action OnSycnhronized;

    void Start()
    {
        SocialNetwork.OnAccessTokenExpired += networkId =>
        {
            LogOut();
        };
        
        if (!SocialNetwork.Get.IsLoggedIn)
        {
            _firsSocialConnect = true;
            SocialNetwork.OnUserAuthorized += SocialNetworkUserAuthorized;
        }
        else
        {

            if (SocialNetwork.Get.IsReady)
                RunInitRequests();
            else
            {
                SocialNetwork.OnSocialNetworkReady += OnSocialNetworkReadyAuthorize;
            }
        }
    }

    private void OnSocialNetworkReadyAuthorize(string networkId)
    {
        SocialNetwork.OnSocialNetworkReady -= OnSocialNetworkReadyAuthorize;
        RunInitRequests();
    }

    private void SocialNetworkUserAuthorized(string networkId, string userId)
    {
        SocialNetwork.OnUserAuthorized -= SocialNetworkUserAuthorized;
        RunInitRequests();
        Statistic.SocialConnected(userId);
        // The 25-money award dialog appears only when MoneyService.AddSocialMoney returns true.
        if (MoneyService.AddSocialMoney())
        {
            AwardsService.ApplyAwardWithDialog(new AwardMeta("money", 25, true), false, "awardsPopupName");   
        }
    }

    private void RunInitRequests()
    {
        SocialNetwork.Get.GetAllFriends(OnAllFriendsGetted, RemoteSettings.AllFriendsLimit);
        SocialNetwork.Get.GetAppFriends(OnGetAppFriends);
    }

    public static void RequestNewFriends()
    {
        var instance = FindObjectOfType<SocialRemoteService>();
        SocialNetwork.Get.GetAllFriends(instance.OnAllFriendsGetted, RemoteSettings.AllFriendsLimit);
    }

    private void OnAllFriendsGetted(SocialUserInfo[] socialUserInfos)
    {
        _allFriends = socialUserInfos;
    }

    private void OnGetAppFriends(string[] ids)
    {
        SyncGameDynamoDBService.Instance.Synchronize(ids, SyncGameDynamoDBService.SyncMode.Auto);
        var array = new string[ids.Length + 1];
        Array.Copy(ids, array, ids.Length);
        array[ids.Length] = SocialNetwork.Get.UserId;
        var sucNewFriends = 0;
        foreach (var id in ids)
        {
            // Every id is marked even when the bonus is suppressed, so on a first connect all
            // existing friends are recorded without a payout. For example, 3 ids with 1 already
            // recorded give sucNewFriends 2 and an award of 20, if AddMoneyForNewFriends(2)
            // returns true.
            sucNewFriends += SetUserBonusGainedIfNew(id) ? 1 : 0;
        }
        if (!_firsSocialConnect)
            if (sucNewFriends > 0 && MoneyService.AddMoneyForNewFriends(sucNewFriends))
            {
                AwardsService.ApplyAwardWithDialog(new AwardMeta("money", 10 * sucNewFriends, true), false, Translator.Translate("new_friends_bonus").Replace("{count}", sucNewFriends.ToString()));
            }
        SocialNetwork.Get.GetUserProfiles(array, OnUserProfilesGetted,
            s =>
            {
                Debug.Log("GetUserProfiles error: " + s); 
            });
    }

    private void OnUserProfilesGetted(SocialUserInfo[] profiles)
    {
        GameDbController.Instance.UpdateFriendInfos(profiles);
        _socialSycned = true;
        // Raised on every profile fetch. There is no second condition as in RemoteService.
        if (OnSycnhronized != null)
        {
            OnSycnhronized();
        }
    }
    public static void LogOut()
    {
        var instance = FindObjectOfType<SocialRemoteService>();
        SocialNetwork.Get.LogOut();
        // Re-subscribing makes the next login rerun the init requests and the social-money check.
        SocialNetwork.OnUserAuthorized += instance.SocialNetworkUserAuthorized;
        Statistic.SocialLogOut();
    }

    private bool SetUserBonusGainedIfNew(string userId)
    {
        string key = UserBonusGainedPrefixKey + userId;
        // Returns true only the first time an id is seen, because the key persists in PlayerPrefs
        // across sessions.
        if (PlayerPrefs.HasKey(key))
        {
            return false;
        }
        PlayerPrefs.SetInt(key, 1);
        return true;
    }
}
