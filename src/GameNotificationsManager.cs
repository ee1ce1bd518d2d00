using System;
using UnityEngine;

public class GameNotificationsManager : MonoBehaviour
{
    public const string LastNotificationTimeKey = "LastLifesNotificationTimeKey";

    private void Start()
    {
        GameNotificationService.ClearLocalNotifications();
        PlayerPrefs.DeleteKey(LastNotificationTimeKey);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Pausing schedules the lives reminder and resuming cancels it, so a notification only
        // fires while the app is in the background.
        if (pauseStatus)
            SetupLifesNotification();
        else
        {
            GameNotificationService.ClearLocalNotifications();
            PlayerPrefs.DeleteKey(LastNotificationTimeKey);
        }
    }

    void OnApplicationQuit()
    {
        SetupLifesNotification();
    }

    void SetupLifesNotification()
    {
        if (PlayerLifes.Lifes < PlayerLifes.LifesMax)
        {
            // A reminder is scheduled only when none is stored or the stored restore time has
            // already passed, so repeated calls before that time without a resume do not reschedule it.
            if (!PlayerPrefs.HasKey(LastNotificationTimeKey) || (PlayerPrefs.GetString(LastNotificationTimeKey).ParseDateTimeOrGetNow() < DateTime.Now))
            {
                var restoreTime = DateTime.Now.AddSeconds(PlayerLifes.TimeToFullLifesRestore);
                GameNotificationService.ScheduleLifesRestoredNotification(restoreTime);
                // This string is read back with ParseDateTimeOrGetNow, so its format has to stay
                // parseable by that helper.
                PlayerPrefs.SetString(LastNotificationTimeKey, restoreTime.ToString());
            }
        }
        else
        {
            GameNotificationService.ClearLocalNotifications();
        }
    }

}
