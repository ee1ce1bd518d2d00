/*
 * Static front for the chosen social network. The chosen id is kept in PlayerPrefs, and Get
 * resolves it to the Facebook singleton for fb or to a fresh EmptySocialNetwork for anything else.
 * Facebook events are raised again as static events that carry the network id. A successful
 * authorization stores fb as the default, so later Get calls return Facebook.
 */
using System;
using UnityEngine;

public static class SocialNetwork
{
    public static event Action<string, string> OnUserAuthorized;
    public static event Action<string> OnUserAuthorizationFailed;
    public static event Action<string> OnSocialNetworkReady;
    public static event Action<string> OnAccessTokenExpired;
    /// <summary>
    /// Guards against attaching the forwarding handlers more than once.
    /// </summary>
    static bool _eventsSubscribed;
    const string CurrenSocialNetworkKey = "CurrenSocialNetworkKey";

    /// <summary>
    /// Handlers are attached once, on the first GetNetwork call; only the Facebook network is
    /// wired.
    /// </summary>
    static void SubscribeEvents()
    {
        FBSocialNetwork.Instance.OnUserAuthorized += userId => OnUserAuthorizedInternal(userId, "fb");
        FBSocialNetwork.Instance.OnUserAuthorizationFailed += () => OnUserAuthorizationFailedInternal("fb");
        FBSocialNetwork.Instance.SocialNetworkReady += () => OnSocialNetworkReadyInternal("fb");
        FBSocialNetwork.Instance.AccessTokenExpired += () => OnAccessTokenExpiredInternal("fb");
        _eventsSubscribed = true;
    }

    static void OnUserAuthorizedInternal(string userId, string networkId)
    {
        // Saved before the handlers run, so they already see fb as the current network.
        SetDefaultSocialNetwork(networkId);
        if (OnUserAuthorized != null)
            OnUserAuthorized(networkId, userId);
    }

    static void OnUserAuthorizationFailedInternal(string networkId)
    {
        if (OnUserAuthorizationFailed != null)
            OnUserAuthorizationFailed(networkId);
    }

    static void OnSocialNetworkReadyInternal(string networkId)
    {
        if (OnSocialNetworkReady != null)
            OnSocialNetworkReady(networkId);
    }

    static void OnAccessTokenExpiredInternal(string networkId)
    {
        if (OnAccessTokenExpired != null)
            OnAccessTokenExpired(networkId);
    }


    public static string CurrentNetworkId
    {
        get { return PlayerPrefs.GetString(CurrenSocialNetworkKey, EmptySocialNetwork.EmptySocialNetworkId); }
    }

    /// <summary>
    /// Calls GetNetwork, so reading this property also attaches the Facebook handlers on first use.
    /// </summary>
    public static ISocialNetwork Get
    {
        get
        {
            return GetNetwork(PlayerPrefs.GetString(CurrenSocialNetworkKey, EmptySocialNetwork.EmptySocialNetworkId));
        }
    }

    public static void SetDefaultSocialNetwork(string id)
    {
        // Null clears the choice, after which Get falls back to the empty network.
        if (id == null) PlayerPrefs.DeleteKey(CurrenSocialNetworkKey);
        else PlayerPrefs.SetString(CurrenSocialNetworkKey, id);

        // Written to disk at once rather than waiting for the engine's save on quit.
        PlayerPrefs.Save();
    }


    public static ISocialNetwork GetNetwork(string id)
    {
        if (!_eventsSubscribed) SubscribeEvents();
        if (id == "fb")
        {
            return FBSocialNetwork.Instance;
        }
        return new EmptySocialNetwork();
    }
}
