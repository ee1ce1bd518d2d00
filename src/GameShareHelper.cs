/*
 * Shares the game link through the Facebook SDK, either as a general link post or as a feed post
 * to one friend. The title is translated and the image comes from remote settings.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using Uri = System.Uri;

public static class GameShareHelper
{
    public static void ShareGameLink(Action<bool> onShared = null)
    {
        FB.ShareLink(
			new Uri("https://fb.me/APP_LINK_ID"),
			Translator.Translate("game_name"),
			"",
			new Uri(RemoteSettings.PostImageURL), result =>
            {
                // Reports true only when the dialog was not cancelled and returned no error.
                if (onShared != null)
                    onShared.Invoke(!result.Cancelled && string.IsNullOrEmpty(result.Error));
            });
    }

    public static void ShareToFriend(string friendId, string text1, string text2, Action<bool> onShared = null)
    {
        FB.FeedShare(friendId, new Uri("https://fb.me/APP_LINK_ID"), Translator.Translate("game_name"), text1, text2, new Uri(RemoteSettings.PostImageURL), "", result =>
        {

            if (onShared != null)
                onShared.Invoke(!result.Cancelled && string.IsNullOrEmpty(result.Error));
        });
    }

}
