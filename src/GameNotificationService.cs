using System;
using UnityEngine;

public static class GameNotificationService
{
    public const int MinHourInDayToNotifications = 10;
    public const int MaxHourInDayToNotifications = 21;
    public const string LifesRestoredTitleKey = "lifes_restored_title";
    public const string LifesRestoredMessageKey = "lifes_restored_message";
    public const string NotificationsDisabledKey = "NotificationsDisabledKey";
#if PLATFORM_ANDROID
    public const string MainActivity = "com.unity.bridge.UnityVKBridgeActivity";
#endif

    public static bool IsDisabled
    {
        get { return PlayerPrefs.GetInt(NotificationsDisabledKey, 0) != 0; }
        set
        {
            PlayerPrefs.SetInt(NotificationsDisabledKey, value ? 1 : 0);
            if (value) ClearLocalNotifications();
        }
    }

    public static void ScheduleLocalNotification(string message, string title, TimeSpan delay, bool repeat = false)
    {
        if (IsDisabled) return;
      #if PLATFORM_ANDROID
        new ELANNotification
        {
            fullClassName = "com.unity.bridge.UnityVKBridgeActivity",
            message = message,
            title = title,
            repetition = repeat ? (int)new TimeSpan(24, 0, 0).TotalSeconds : 0,
            delay = (int)delay.TotalSeconds,
            useSound = true,
            useVibration = true
        }.send();
      #endif
    }

    public static void ScheduleLifesRestoredNotification(DateTime restoreTime)
    {
        if (IsDisabled) return;
        ClearLocalNotifications();
        var now = DateTime.Now;
        if (restoreTime < now) return;
        
        if (restoreTime.Hour > MaxHourInDayToNotifications || restoreTime.Hour < MinHourInDayToNotifications)
        {
            var day = restoreTime.Hour < MinHourInDayToNotifications ? restoreTime.Date : restoreTime.Date.AddDays(1);//if restore time is earlier than minimum - show at the same day
            restoreTime = day.AddHours(MinHourInDayToNotifications);
        }

        var leftTo = restoreTime - now;
        ScheduleLocalNotification(Translator.Translate(LifesRestoredMessageKey), Translator.Translate(LifesRestoredTitleKey), leftTo);
    }

    public static void ClearLocalNotifications()
    {
      #if PLATFORM_ANDROID
        ELANManager.CancelRepeatingNotification();
        ELANManager.CancelAllNotifications();
      #endif
    }
}
