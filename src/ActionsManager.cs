using UnityEngine;

/// <summary>
/// Counts the player's actions by name in PlayerPrefs.
/// </summary>
public static class ActionsManager
{
    private const string KeyPrefix = "action_";

    public static void LogAction(string action, int count)
    {
        PlayerPrefs.SetInt(KeyPrefix + action, PlayerPrefs.GetInt(KeyPrefix + action, 0) + count);
    }
}
