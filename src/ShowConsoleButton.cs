/*
 * Debug overlay that persists across scenes. It draws buttons to open the debug console scene,
 * hide itself, show popups one at a time, show an ad, and toggle level debug mode in gameplay. In
 * Awake it either fills demo progress and removes itself, or removes itself in non-debug builds
 * when limited to debug, or starts log catching and persists.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

using UnityEngine.SceneManagement;

public class ShowConsoleButton : MonoBehaviour
{
    /// <summary>
    /// Popup types cycled in order by the Dialog button.
    /// </summary>
    private Type[] _popups = new []
    {
        typeof(PopupFail),
        typeof(PopupRating),
        typeof(PopupOffer),
        typeof(PopupMoney),
        typeof(PopupCheckVersion),
        typeof(PopupRequest),
        typeof(PopupAdFail),
        typeof(PopupAwards),
        typeof(PopupOptions),
        typeof(PopupPause),
        typeof(PopupMail),
        typeof(PopupCompletion),
        typeof(PopupTask),
        typeof(PopupWin),
        typeof(PopupTargets),
        typeof(PopupBooster),
        typeof(PopupExit),
        typeof(PopupHelp),
        typeof(PopupLastChance),
        typeof(PopupLifes),
        typeof(PopupLock)
    };

    /// <summary>
    /// When set, the overlay removes itself in non-debug builds.
    /// </summary>
    public bool JustInDebugMode = true;
    /// <summary>
    /// Demo mode: fills progress instead of showing the overlay.
    /// </summary>
    public bool AutoDemoGameUnlock;

    /// <summary>
    /// Static, so the position in the popup cycle carries over between instances.
    /// </summary>
    private static int _currentPopup;

    private void Awake()
    {
        if (AutoDemoGameUnlock)
        {
            // Only when fewer than 10 levels are unlocked: fills levels 1 to 125 with random stars
            // from 1 to 3 and a random second value from 100 to 99999, then adds 1238 money. The
            // object is destroyed either way.
            if (GameDbController.Instance.GetLastUnlockedLevelIndex() < 10)
            {
                for (var i = 1; i <= 125; i++)
                {
                    if (i <= 125)
                    {
                        var attempts = UnityEngine.Random.Range(100, 100000);
                        var stars = UnityEngine.Random.Range(1, 4);
                        GameDbController.Instance.UpdateLevelInfo(new LevelInfo(i, attempts, stars, true), false);
                    }
                }
                GameDbController.Instance.UpdateMoney(1238);
            }
            Destroy(gameObject);
            return;
        }

        if (JustInDebugMode && !Debug.isDebugBuild)
        {
            Destroy(gameObject);
            return;
        }

        // Log catching starts only for overlays that stay.
        DebugUtils.SetupLogCatching();
        DontDestroyOnLoad(this);
    }

    private void OnGUI()
    {
        // Draws nothing in the debug console scene itself.
        if (SceneManager.GetActiveScene().name == "DebugConsole") return;

        // Button size follows screen height: on a 1920-pixel-tall screen each button is 48 high
        // and 144 wide.
        var buttonHeight = Screen.height/40f;
        if (GUI.Button(new Rect(5, 5, 3 * buttonHeight, buttonHeight), "Console"))
        {
            // Before leaving gameplay it clears the field, destroys the pool and resets both pool
            // init flags.
            if (SceneManager.GetActiveScene().name == LoadScenesHelper.GameplayScene)
            {
                CandyFieldView.FreeField();
                ObjectsPool.Instance.DestroyPool();
                ViewFactory.ObjectsPoolInited = false;
                ObjectsPoolInitializer.ObjectsPoolInited = false;
            }
            SceneManager.LoadScene("DebugConsole");
        }

        if (GUI.Button(new Rect(5, 1.5f * buttonHeight, 3 * buttonHeight, buttonHeight), "Hide"))
        {
            Destroy(gameObject);
        }

        if (GUI.Button(new Rect(5, 2.5f * buttonHeight, 3 * buttonHeight, buttonHeight), "Dialog"))
        {
            // An exception from showing a popup is swallowed, so that popup is skipped and the
            // cycle still advances.
            try
            {
                WindowManager.Instance.ShowWidget(_popups[_currentPopup]);
            }
            catch (Exception)
            {}

            _currentPopup++;
            // Wraps back to the first of the 21 popups after the last one.
            if (_currentPopup >= _popups.Length) _currentPopup = 0;
        }

        if (GUI.Button(new Rect(5, 3.5f*buttonHeight, 3*buttonHeight, buttonHeight), "AD"))
        {
            // Logs the ad and analytics state before trying to show anything.
            Debug.Log("AD inited = " + Advertisement.isInitialized + " ready = " + Advertisement.IsReady() + " supported = " +
                      Advertisement.isSupported + " debug = " + Advertisement.debugMode);
            Debug.Log("Analytics enabled = " + Analytics.enabled);

            // Uses AdManager when it has an ad ready; otherwise initializes Unity Ads directly
            // with the id given here and asks it to show an ad.
            if (AdManager.IsAdReady())
            {
                Debug.Log("Show ready AD");
                AdManager.ShowAd();
            }
            else
            {
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
                Debug.Log("Show regular AD");
                Advertisement.Show();
            }
        }

        // The Debug Mode button is drawn only in the gameplay scene.
        if(SceneManager.GetActiveScene().name == LoadScenesHelper.GameplayScene 
            && GUI.Button(new Rect(5, 7 * buttonHeight, 3 * buttonHeight, buttonHeight), "Debug Mode"))
        {
            AppModel.LevelModel.DebugMode = !AppModel.LevelModel.DebugMode;
        }
    }
}
