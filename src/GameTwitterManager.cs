using System;
using UnityEngine;

/// <summary>
/// Coins for a tweet about a won level. The game has no way to send one (PopupWin's Tweet button
/// does nothing), so the paid tweet is never offered.
/// </summary>
public static class GameTwitterManager
{
    public const int MoneyForPaidTweet = 5;
    private const string PaidTweetDateKey = "PaidTweetSendDate";

    public static bool IsPaidTweetAvailable()
    {
        return false;
    }

    public static void UpdatePaidTweeterSendDate()
    {
        PlayerPrefs.SetString(PaidTweetDateKey, DateTime.Now.ToString("o"));
    }
}
