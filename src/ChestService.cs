/*
 * Tracks chest opening in PlayerPrefs, with one counter for daily chests, one for star chests, and
 * the time the last daily chest was opened. A daily chest becomes available a configured number of
 * seconds after that time. A star chest becomes available once the player's total stars reach the
 * cumulative cost of the next star chest. OpenChest prefers the daily chest, bumps the matching
 * counter, and passes the total count from before opening to ChestDropService as the chest index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ChestService
{
    private const string DailyChestsOpenedCountKey = "DailyChestsOpenedCountKey";
    private const string StarsChestsOpenedCountKey = "StarsChestsOpenedCountKey";
    private const string LastChestOpenedTimeKey = "LastChestOpenedTimeKey";

    /// <summary>
    /// Recording the current time on first run makes the first daily chest wait a full period
    /// instead of being available at once.
    /// </summary>
    static ChestService()
    {
        if (!PlayerPrefs.HasKey(LastChestOpenedTimeKey))
        {
            SetDailyChestOpened();
        }
    }
    
    public static int OpenedChestsCount
    {
        get { return OpenedDailyChestsCount + OpenedStarsChestsCount; }
    }
    
    public static int OpenedDailyChestsCount
    {
        get { return PlayerPrefs.GetInt(DailyChestsOpenedCountKey, 0); }
        private set
        {
            PlayerPrefs.SetInt(DailyChestsOpenedCountKey, value);
            PlayerPrefs.Save();
        }
    }

    public static int OpenedStarsChestsCount
    {
        get { return PlayerPrefs.GetInt(StarsChestsOpenedCountKey, 0); }
        private set
        {
            PlayerPrefs.SetInt(StarsChestsOpenedCountKey, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Key is the progress toward the next star chest and Value is that chest's price. Example:
    /// price 10, cumulative 30 and 25 total stars give 25 + 10 - 30 = 5 of 10, clamped to 0..10.
    /// </summary>
    public static KeyValuePair<int, int> GetCurrentChestStars()
    {
        var starsCount = GameDbController.Instance.GetTotalStars();
        var requiredStars = GetStarsRequiredForOpenChest();

        return new KeyValuePair<int, int>(Mathf.Clamp(starsCount + requiredStars.Key - requiredStars.Value, 0, requiredStars.Key), requiredStars.Key);
    }
    
    /// <summary>
    /// Keys are star-chest counts, sorted numerically. Each key's Stars price covers the chests
    /// after the previous key up to that key, and the last price repeats past the last key. Returns
    /// the next chest's price and the cumulative stars through that chest, and daily chests do not
    /// count. Example: {"2": 5, "5": 10} with 3 opened gives 10 + 20 = 30, and with 6 opened gives
    /// 10 + 30 + 20 = 60.
    /// </summary>
    public static KeyValuePair<int, int> GetStarsRequiredForOpenChest()
    {
        var openedChest = OpenedStarsChestsCount;
        var beforeChestLevel = 0;
        var requiredStars = 0;
        var currentStarsForOpen = 0;
        var dropIndeces = ChestsDropProvider.Meta.StarsForOpenChest.Keys.Select(key => int.Parse(key)).ToList();
        dropIndeces.Sort();
        foreach (var chestLevel in dropIndeces)
        {
            currentStarsForOpen = ChestsDropProvider.Meta.StarsForOpenChest[chestLevel.ToString()].Stars;
            requiredStars += (Mathf.Min(chestLevel, openedChest + 1) - beforeChestLevel) * currentStarsForOpen;
            beforeChestLevel = chestLevel;
            if (chestLevel > openedChest)
            {
                break;
            }
        }
        
        if (openedChest + 1 > beforeChestLevel)
        {
            requiredStars += (openedChest + 1 - beforeChestLevel) * currentStarsForOpen;
        }
        return new KeyValuePair<int, int>(currentStarsForOpen, requiredStars);
    }
    
    public static void SetDailyChestOpened()
    {
        PlayerPrefs.SetString(LastChestOpenedTimeKey, DateTime.Now.ToString());
    }
    
    public static DateTime LastOpenDailyChestTime
    {
        // The value was stored with DateTime.Now.ToString(), so it is in the current culture's
        // format.
        get { return PlayerPrefs.GetString(LastChestOpenedTimeKey, DateTime.Now.ToString()).ParseDateTimeOrGetNow(); }
    }

    public static DateTime OpenNextDailyChestTime
    {
        get { return LastOpenDailyChestTime + new TimeSpan(0, 0, ChestsDropProvider.Meta.Settings.OpenDailyChestPeriodSeconds); }
    }
    
    public static bool CanOpenDailyChest
    {
        get { return DateTime.Now >= OpenNextDailyChestTime; }
    }

    public static bool CanOpenChestForStars
    {
        get
        {
            var chestStars = ChestService.GetCurrentChestStars();
            return chestStars.Key >= chestStars.Value;
        }
    }
    
    public static bool CanOpenCurrentChest
    {
        get { return CanOpenChestForStars || CanOpenDailyChest; }
    }
    
    public static ChestInfo OpenChest()
    {
        // The index is read before either counter changes, so the first chest ever gets index 0.
        var currentChestIndex = OpenedChestsCount;
        // Daily is checked first, so when both are ready the daily slot is used and star progress
        // is kept.
        if (CanOpenDailyChest)
        {
            OpenedDailyChestsCount++;
            SetDailyChestOpened();
        }
        else if (CanOpenChestForStars)
        {
            OpenedStarsChestsCount++;
        }
        else
        {
            // When neither chest is ready, this logs and returns null without touching any
            // counter.
            Debug.LogError("Try to open not ready chest!");
            return null;
        }
        
        return ChestDropService.GenerateChestDrop(currentChestIndex);
    }
}
