/// <summary>
/// Interface sounds, played by clip name like GameSoundsManager and silent while sound is off.
/// </summary>
public static class GUISoundManager
{
    private static void PlaySound(string clipName)
    {
        if (!GameplaySettings.IsSoundOn) return;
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
