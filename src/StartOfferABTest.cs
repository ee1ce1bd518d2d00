using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One-time start offer, on sale for OfferTime from the first time it is asked about. The A/B
/// group, drawn once and kept, picks the popup's background.
/// </summary>
public class StartOfferABTest
{
    private const string ABIndexKey = "StartOfferABIndex";
    private const string FirstOpenTimeKey = "StartOfferFirstOpenTime";
    private const string BuyedKey = "StartOfferBuyed";

    public static readonly TimeSpan OfferTime = TimeSpan.FromDays(3);

    public static int ABIndex
    {
        get
        {
            if (!PlayerPrefs.HasKey(ABIndexKey))
            {
                PlayerPrefs.SetInt(ABIndexKey, UnityEngine.Random.Range(0, 2));
            }
            return PlayerPrefs.GetInt(ABIndexKey);
        }
    }

    public DateTime FirstOpenTime
    {
        get
        {
            if (!PlayerPrefs.HasKey(FirstOpenTimeKey))
            {
                PlayerPrefs.SetString(FirstOpenTimeKey, DateTime.Now.Ticks.ToString());
                PlayerPrefs.Save();
            }
            return new DateTime(long.Parse(PlayerPrefs.GetString(FirstOpenTimeKey)));
        }
    }

    public bool IsOfferShow
    {
        get { return PlayerPrefs.GetInt(BuyedKey, 0) == 0; }
    }

    public bool IsTimeOff
    {
        get { return DateTime.Now - FirstOpenTime >= OfferTime; }
    }

    public string GetOfferPackage()
    {
        return "com.zenverex.runes.start_offer";
    }

    /// <summary>
    /// JustNotify, because PopupOffer applies them on purchase and only shows them afterwards.
    /// </summary>
    public List<AwardMeta> GetOfferAwards()
    {
        return new List<AwardMeta>
        {
            new AwardMeta("money", 300, true),
            new AwardMeta("booster1", 3, true),
            new AwardMeta("booster3", 3, true),
            new AwardMeta("booster4", 3, true)
        };
    }

    public void SetOfferBuyed()
    {
        PlayerPrefs.SetInt(BuyedKey, 1);
        PlayerPrefs.Save();
    }
}
