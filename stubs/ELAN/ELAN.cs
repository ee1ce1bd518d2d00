// Stand-in for the ELAN local notifications plugin for Android (ELANNotification, ELANManager): there is
// no device, so what is scheduled is kept in ELANManager.Scheduled and what is cancelled leaves it; each is logged.
using System;
using System.Collections.Generic;

public class ELANNotification
{
    public string fullClassName;
    public string message;
    public string title;
    public int repetition;
    public int delay;
    public bool useSound;
    public bool useVibration;

    // When the notification fires, from the clock at send().
    internal DateTime fireTime;

    public void send()
    {
        fireTime = DateTime.Now.AddSeconds(delay);
        ELANManager.Scheduled.Add(this);
        ELANManager.Log("scheduled", this);
    }
}

public static class ELANManager
{
    internal static readonly List<ELANNotification> Scheduled = new List<ELANNotification>();

    public static void CancelRepeatingNotification()
    {
        Scheduled.FindAll(n => n.repetition > 0).ForEach(n => Log("cancelled", n));
        Scheduled.RemoveAll(n => n.repetition > 0);
    }

    public static void CancelAllNotifications()
    {
        Scheduled.ForEach(n => Log("cancelled", n));
        Scheduled.Clear();
    }

    internal static void Log(string what, ELANNotification n)
    {
        UnityEngine.Debug.Log("Notification " + what + ": \"" + n.title + "\" in " + n.delay + " s");
    }
}
