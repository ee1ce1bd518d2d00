/*
 * Keeps player options and progress markers as static members, most of them stored in PlayerPrefs
 * as int 1 or 0. Each setter calls PlayerPrefs.Save immediately. The music and sound setters then
 * raise OnSettingChanged, while the social, notification and bonus setters do not. Each bonus has
 * its own flag. Level, Chapter, Daily, IsDebug and LastLevelInfo live only in memory and reset
 * when the app restarts.
 */
using System;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// Global Game Settings Controller
/// </summary>
public static class GameplaySettings
{
    public const int AdAward = 5;

    private const string IsMusicOnKey = "IsMusicOn";
    private const string IsSoundOnKey = "IsSoundOn";
    /// <summary>
    /// This prefix is joined with a bonus id, so bonus id "bonus2" is stored under
    /// "IsBonusOn_bonus2".
    /// </summary>
    private const string IsBonusOnKey = "IsBonusOn_";
    
	private const string IsSocialGoldGainedKey = "IsSocialGoldGained";

    private const string LastPlayedLevelKey = "LastPlayedLevelKey";

    private const string IsNotificationsOnKey = "IsNotificationsOnKey";

    public static LevelInfo LastLevelInfo;

    public static event Action OnSettingChanged;

    public static bool IsDebug = true;
    
    public static int Level { get; set; }
    
    public static bool IsMusicOn
    {
        // A missing key defaults to 1, so music starts on for a new player.
        get { return PlayerPrefs.GetInt(IsMusicOnKey, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(IsMusicOnKey, value ? 1 : 0);
            PlayerPrefs.Save();
            if (OnSettingChanged != null)
            {
                OnSettingChanged();
            }
        }
    }

    public static  int Daily = 2;

    public static bool IsSoundOn
    {
        get { return PlayerPrefs.GetInt(IsSoundOnKey, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(IsSoundOnKey, value ? 1 : 0);
            PlayerPrefs.Save();
            if (OnSettingChanged != null)
            {
                OnSettingChanged();
            }
        }
    }

    public static bool IsSocialGoldGained
    {
        get { return PlayerPrefs.GetInt(IsSocialGoldGainedKey, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(IsSocialGoldGainedKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool IsNotificationsOn
    {
        get
        {
            return PlayerPrefs.GetInt(IsNotificationsOnKey, 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(IsNotificationsOnKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool IsBonusOn(string bonusId)
    {
        return PlayerPrefs.GetInt(IsBonusOnKey + bonusId, 1) == 1;
    }

    public static void SetBonusState(string bonusId, bool value)
    {
        PlayerPrefs.SetInt(IsBonusOnKey + bonusId, value ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static int LastPlayedLevel
    {
        // The fallback argument is computed on every read, so GameDbController.Instance is queried
        // even when a value is already stored.
        get { return PlayerPrefs.GetInt(LastPlayedLevelKey, GameDbController.Instance.GetLastUnlockedLevelIndex()); }
        set
        {
            PlayerPrefs.SetInt(LastPlayedLevelKey, value);
            PlayerPrefs.Save();
        }
    }
		
	public static int Chapter;
}
