/*
 * Loads scenes behind a preloader popup. It first stops image loads, frees the field when leaving
 * gameplay, and tears down the object pool when going to the main menu. A second entry point
 * stores an action and hooks sceneLoaded, so the action runs as a queued task after the next scene
 * loads.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class LoadScenesHelper
{
    public const string MainMenuScene = "GUI";
    public const string GameplayScene = "GameField";

    public static void LoadSceneWithPreloader(string scene)
    {
        ImageCashService.StopAllLoading();

        if (SceneManager.GetActiveScene().name == GameplayScene)
        {
            CandyFieldView.FreeField();
        }

        if (scene == MainMenuScene)
        {
            ObjectsPool.Instance.DestroyPool();
            ViewFactory.ObjectsPoolInited = false;
            ObjectsPoolInitializer.ObjectsPoolInited = false;
        }

        WindowManager.Instance.ShowWidget<PopupPreloader>();
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Holds one pending action; a second call before the scene loads replaces the first.
    /// </summary>
    private static Action _loadSceneAction;

    public static void LoadSceneWithActionOnLoaded(string scene, Action action)
    {
        SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
        _loadSceneAction = action;

        LoadSceneWithPreloader(scene);
    }

    private static void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Unsubscribes at once so only this load triggers it; the action is cleared after it runs,
        // so it fires once.
        SceneManager.sceneLoaded -= SceneManagerOnSceneLoaded;

        TaskManager.Instance.AddTask(new RunActionTask(
            delegate
            {
                if (_loadSceneAction != null)
                {
                    _loadSceneAction();
                }
                _loadSceneAction = null;
            }));
    }
}
