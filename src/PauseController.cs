/*
 * Pausing sets Unity's time scale to 0 and resuming sets 1; any scale under 0.01 reads as paused.
 */
using UnityEngine;

public static class PauseController
{
    public static bool Paused
    {
        get
        {
            return Time.timeScale < 0.01f;
        }
        set
        {
            Time.timeScale = value ? 0 : 1;
        }
    }
}
