/*
 * Runs on scene load. It copies the inspector scene names into static fields and initializes
 * translations. In the start scene it opens the start window with history saving and shows any
 * pending daily bonus. In the game scene it opens the game window without saving history.
 */
using UnityEngine;

/// <summary>
/// Класс, осуществляющий выбор меню, которое надо загружать при запуске. Запускается один раз.
/// </summary>
public class GUIStarter : MonoBehaviour {
    public static string StartSceneName;
    public static string GameSceneName;
    private static bool _isSecond = false;

    public string StartScene;
    public string GameScene;
    public string StartWindow;
    public string GameWindow;

    void Awake() {
        StartSceneName = StartScene;
        GameSceneName = GameScene;

        Translator.Init();

        if (Application.loadedLevelName == StartScene)
        {
            WindowManager.Instance.OpenWindow(StartWindow, true);
            ShowDailyBonusIfExists();
            _isSecond = true;
        }
        else if (Application.loadedLevelName == GameScene) {
            WindowManager.Instance.OpenWindow(GameWindow, false);
        }
    }
    
    private void ShowDailyBonusIfExists()
    {
        // Takes one stored string and applies it as a reward through a dialog.
        if (GameDbController.Instance.HasStrings())
        {
            var reward = AwardMeta.FromString(GameDbController.Instance.PopString());
            AwardsService.ApplyAwardWithDialog(reward, true, "dailyBonusPopupName", null);
        }
    }
}
