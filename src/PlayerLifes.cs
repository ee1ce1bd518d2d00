/*
 * Tracks lives in PlayerPrefs together with a timestamp from which restores are timed, one life
 * per OneLifeRestoreTime. The maximum is five plus the stored extra lives. Owning infinite lives
 * pins the count at the maximum and makes the Lifes setter and RestoreLifes no-ops. Changes raise
 * UpdateLifesAction, which PlayerLifesUpdater uses to refresh its cache. Extra and infinite lives
 * also set LivesSyncRequired.
 */
using System;
using UnityEngine;

public static class PlayerLifes
{
    private const string LifesKey = "Lifes";
    private const string AdditionalLifesKey = "AdditionalLifesKey";
    private const string LastUpdateLivesKey = "LastUpdateLives";
    private const string InfiniteLivesOwnedKey = "InfiniteLivesOwned";
    private const string LivesSyncRequiredKey = "LivesSyncRequiredKey";

    public const int DefaultMaxLifes = 5;
    public const int AddMaxLifesPerPayment = 2;

    /// <summary>
    /// Starts with an empty delegate so it can be invoked without a null check.
    /// </summary>
    public static event Action UpdateLifesAction = delegate { };

    public static int LifesMax
    {
        get {return DefaultMaxLifes + BonusLifes; }
    }

    public static int BonusLifes
    {
        get { return PlayerPrefs.GetInt(AdditionalLifesKey, 0); }
    }
    
    public static bool LivesSyncRequired
    {
        get
        {
            // If the flag was never written, a sync is assumed to be needed whenever extra or
            // infinite lives exist.
            return PlayerPrefs.GetInt(LivesSyncRequiredKey, (BonusLifes > 0 || IsLifesInfinite) ? 1 : 0) != 0;
        }

        set
        {
            PlayerPrefs.SetInt(LivesSyncRequiredKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static void SetExtraLifes(int amount)
    {
        PlayerPrefs.SetInt(AdditionalLifesKey, amount);
        PlayerPrefs.Save();
        LivesSyncRequired = true;
        UpdateLifesAction();
    }

    public static void AppendExtraLifes(int amount)
    {
        PlayerPrefs.SetInt(AdditionalLifesKey, amount + PlayerPrefs.GetInt(AdditionalLifesKey, 0));
        PlayerPrefs.Save();
        LivesSyncRequired = true;
        UpdateLifesAction();
    }

    public static void SetInfiniteLifes()
    {
        PlayerPrefs.SetInt(InfiniteLivesOwnedKey, 1);
        PlayerPrefs.Save();
        LivesSyncRequired = true;
        UpdateLifesAction();
    }
    
    public static bool IsLifesInfinite
    {
        get { return PlayerPrefs.GetInt(InfiniteLivesOwnedKey, 0) == 1; }
    }

    public static void RestoreLifes(int lifesCount)
    {
        if(IsLifesInfinite)
        {
            return;
        }

        int lifesBeforeUpdate = Lifes;
        Lifes += lifesCount;
        // Already full: the Lifes setter above kept the count and raised the event, and the timer
        // is left alone.
        if(lifesBeforeUpdate == LifesMax)
        {
            return;
        }

        // Advances the stamp by one restore period per life granted, which keeps any leftover
        // progress. For example, stamp 10:00 and two lives with a 30-minute period give 11:00, so
        // at 11:10 the next life is 20 minutes away. A future result, or one more than a period
        // old, restarts the timer at now.
        DateTime newRestore = LastLifesUpdateTime + new TimeSpan(OneLifeRestoreTime.Hours * lifesCount, OneLifeRestoreTime.Minutes * lifesCount, OneLifeRestoreTime.Seconds * lifesCount);
        DateTime now = DateTime.Now;
        if(newRestore > now || now - newRestore > OneLifeRestoreTime)
        {
            newRestore = now;
        }
        
        PlayerPrefs.SetString(LastUpdateLivesKey, newRestore.ToString());
        PlayerPrefs.Save();

        UpdateLifesAction();
    }
    
    public static int Lifes
    {
        get
        {
            if (IsLifesInfinite)
            {
                return LifesMax;
            }

            return PlayerPrefs.GetInt(LifesKey, LifesMax);
        }
        set
        {
            if (IsLifesInfinite)
            {
                return;
            }

            // Read before clamping so the timer starts only when the count leaves the maximum.
            // Values are clamped to 0..LifesMax, and the event fires even when nothing changed.
            int lifesBeforeUpdate = Lifes;

            value = Mathf.Clamp(value, 0, LifesMax);
            if(lifesBeforeUpdate != value)
            {
                if (lifesBeforeUpdate == LifesMax)
                {
                    PlayerPrefs.SetString(LastUpdateLivesKey, DateTime.Now.ToString());
                }

                PlayerPrefs.SetInt(LifesKey, value);
                PlayerPrefs.Save();
            }

            UpdateLifesAction();
        }
    }

    public static double TimeToFullLifesRestore
    {
        get
        {
            if (Lifes == LifesMax)
            {
                return 0;
            }

            double sec = TimeFromLastLifesUpdate.TotalSeconds;
            // Example: max 5, 3 lives and 10 minutes since the stamp give 1800 * 2 - 600 = 3000
            // seconds.
            return OneLifeRestoreTime.TotalSeconds * (LifesMax - Lifes) - sec;
        }

        set
        {
            if (Lifes == LifesMax)
            {
                return;
            }

            PlayerPrefs.SetString(LastUpdateLivesKey, DateTime.Now.ToString());
            // Inverse of the getter. For example, 2700 seconds gives ceil(1.5) = 2 missing lives
            // and remainsSeconds of 1800 - 900 = 900. The stamp is set 900 seconds back, and the
            // getter again yields 3600 - 900 = 2700.
            var lifesToRestore = Mathf.CeilToInt((float)(value / (long)OneLifeRestoreTime.TotalSeconds));

            var remainsSeconds = OneLifeRestoreTime.TotalSeconds - ((int)value % (int)OneLifeRestoreTime.TotalSeconds);
            PlayerPrefs.SetInt(LifesKey, LifesMax - lifesToRestore);
            PlayerPrefs.SetString(LastUpdateLivesKey, DateTime.Now.AddSeconds(-remainsSeconds).ToString());
            UpdateLifesAction();
        }
    }
    
    public static DateTime LastLifesUpdateTime
    {
        get { return PlayerPrefs.GetString(LastUpdateLivesKey, "").ParseDateTimeOrGetNow(); }
    }

    public static TimeSpan TimeFromLastLifesUpdate
    {
        get { return DateTime.Now - LastLifesUpdateTime; }
    }

    public static TimeSpan OneLifeRestoreTime = new TimeSpan(0, 30, 0);
}
