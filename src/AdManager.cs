using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Interstitial ads through Unity Ads, until a purchase or promo code turns them off for good.
/// </summary>
public static class AdManager
{
    private const string AdDisabledKey = "AdDisabled";

    public static bool IsAdReady()
    {
        return !AdIsDisabled() && Advertisement.IsReady();
    }

    public static void ShowAd()
    {
        if (IsAdReady())
        {
            Advertisement.Show();
        }
    }

    public static void DisableAd()
    {
        PlayerPrefs.SetInt(AdDisabledKey, 1);
        PlayerPrefs.Save();
    }

    public static bool AdIsDisabled()
    {
        return PlayerPrefs.GetInt(AdDisabledKey, 0) == 1;
    }
}
