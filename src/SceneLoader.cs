/*
 * Loads the configured scene on Awake. When the game is limited, it counts launches in PlayerPrefs
 * and refuses to load once the limit is reached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    private const string LimitedLoadsCountKey = "LimitedLoadsCountKey";

    public string SceneName;
    public bool LimitedGame;
    /// <summary>
    /// Launch limit; zero or less means unlimited even when LimitedGame is set.
    /// </summary>
    public int LoadsTimes = -1;

    private void Awake()
    {
        if (RunsLimitExpired)
        {
            Debug.LogError("Demo game loads count left! CurrentLoadsCount = " + CurrentLoadsCount);
            return;
        }

        // Keeps the screen from dimming; set only when the scene is about to load.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (LimitedGame)
        {
            PlayerPrefs.SetInt(LimitedLoadsCountKey, CurrentLoadsCount + 1);
            PlayerPrefs.Save();
        }
		SceneManager.LoadScene(SceneName);
    }

    private bool RunsLimitExpired
    {
        // Example: with LoadsTimes 3, launches with stored counts 0, 1 and 2 load and raise the
        // count, and a launch that reads 3 stops.
        get { return LimitedGame && LoadsTimes > 0 && LoadsTimes <= CurrentLoadsCount; }
    }

    private int CurrentLoadsCount
    {
        get { return PlayerPrefs.GetInt(LimitedLoadsCountKey, 0); }
    }
}
