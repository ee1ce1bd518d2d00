/// <summary>
/// Interface sounds, played by clip name like GameSoundsManager and silent while sound is off.
/// Unlike the field's sounds, they are silent where no AudioManager is awake: the debug test scenes
/// open popups (a login's award) and have none, and the start window opens before it wakes.
/// </summary>
public static class GUISoundManager
{
    private static void PlaySound(string clipName)
    {
        if (!GameplaySettings.IsSoundOn || AudioManager.Instance == null) return;
        AudioManager.Instance.PlayClip(clipName);
    }

    public static void PlayButtonClickEffect()
    {
        PlaySound("button_click");
    }

    public static void PlayOpenWindowEffect()
    {
        PlaySound("window_open");
    }

    public static void PlayCloseWindowEffect()
    {
        PlaySound("window_close");
    }

    public static void PlayFinishLevelEffect()
    {
        PlaySound("level_finish");
    }

    public static void PlayscorecardEffect()
    {
        PlaySound("scorecard");
    }

    public static void PlayStarsScoreEffect()
    {
        PlaySound("star_score");
    }

    public static void PlayGameLooseEffect()
    {
        PlaySound("game_loose");
    }
}
