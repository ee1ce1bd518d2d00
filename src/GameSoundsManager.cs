/// <summary>
/// Static entry point for gameplay sounds. Every play request goes through PlaySound or
/// PlaySoundLooped, which drop it without a sound when sound is switched off, while stop requests
/// go straight to AudioManager. A counter makes chains of regular matches play rising clips, and it
/// starts over on the next user move sound.
/// </summary>
public static class GameSoundsManager
{
    /// <summary>
    /// Number of regular matches since the last user move sound; it picks the clip used in
    /// PlayRegularMatchEffect.
    /// </summary>
    private static int _currentMatchIndex;

    /// <summary>
    /// When sound is off the request is dropped rather than queued, so a delayed clip is not
    /// scheduled to play later, even if sound is turned back on.
    /// </summary>
    private static void PlaySound(string clipName, AudioPlayMode playMode = AudioPlayMode.ForcePlay, float delay = 0.0f)
    {
        if (!GameplaySettings.IsSoundOn) return;
        AudioManager.Instance.PlayClip(clipName, playMode, delay);
    }

    /// <summary>
    /// Looped version of PlaySound, with the same sound setting check; timePlaying is passed
    /// through unchanged.
    /// </summary>
    private static void PlaySoundLooped(string clipName, AudioPlayMode playMode = AudioPlayMode.ForcePlay, float delay = 0.0f, float timePlaying = -1)
    {
        if (!GameplaySettings.IsSoundOn) return;
        AudioManager.Instance.PlayClipLooped(clipName, playMode, delay, timePlaying);
    }

    #region Boosters
    public static void PlayMixerEffect()
    {
        PlaySound("mixer");
    }

    public static void PlayManipulatorEffect()
    {
        PlaySound("manipulator");
    }

    public static void PlayHammerDestroyerEffect()
    {
        PlaySound("LargeHammerBlow", delay: 0.15f);
    }

    public static void PlayCutterEffect()
    {
        
    }

    public static void PlayChangerEffect()
    {
        
    }

    public static void PlayHammerChangerEffect()
    {
        PlaySound("Hammering", delay: 0.1f);
    }
    #endregion

    #region GridEvents
    public static void PlayRegularMatchEffect()
    {
        // The counter is read before it is incremented: after a reset, the first match plays
        // match_3, the next four play automatch1 to automatch4, and the sixth and later play
        // automatch5.
        var matchIndex = _currentMatchIndex++;
        switch (matchIndex)
        {
            case 0: PlaySound("match_3"); break;
            case 1: PlaySound("automatch1"); break;
            case 2: PlaySound("automatch2"); break;
            case 3: PlaySound("automatch3"); break;
            case 4: PlaySound("automatch4"); break;
            default: PlaySound("automatch5"); break;
        }
    }        

    public static void PlaySpecailCandyCollectedEffect()
    {
        PlaySound("bonus_collected", AudioPlayMode.HalfLapping);
    }

    public static void PlayCrossBlowEffect()
    {
        PlaySound("use_bear", AudioPlayMode.HalfLapping);
    }

    public static void PlayDoubleCrossBlowEffect()
    {
        PlaySound("use_double_bear");
    }

    public static void PlayTwistBlowEffect()
    {
        PlaySound("twist_activate", AudioPlayMode.HalfLapping);
    }

    public static void PlayDoubleTwistBlowEffect()
    {
        // The same clip plays twice, the second time 0.75 seconds later.
        PlaySound("twist_activate");
        PlaySound("twist_activate", delay: 0.75f);
    }

    public static void PlayCrossTwistBlowEffect()
    {
        PlaySound("use_bear_twist");
        PlaySound("use_bear_twist", delay:0.75f);
    }

    public static void PlayRaindbowEffect()
    {
        PlaySound("joker_2");
    }

    public static void PlayCollectFruitEffect()
    {
        PlaySound("goal_end");
    }

    public static void PlayRemoveJellyEffect()
    {
        PlaySound("GrabGems", AudioPlayMode.HalfLapping);
    }

    public static void PlayRemoveIceEffect()
    {
        PlaySound("ice_exp", AudioPlayMode.HalfLapping);
    }

    public static void PlayBlastBeardsEffect()
    {
        PlaySound("ice_exp", AudioPlayMode.HalfLapping);
    }

    public static void PlayRemoveLockEffect()
    {
        PlaySound("tree-roots", AudioPlayMode.HalfLapping);
    }

    public static void PlayRemoveMudEffect()
    {
        PlaySound("mud_disappear", AudioPlayMode.SingleClip);
    }

    public static void PlayAddMudEffect()
    {
        PlaySound("mud_appear", AudioPlayMode.SingleClip);
    }

    public static void PlayStrikeMudEffect()
    {
        PlaySound("mud_strike", AudioPlayMode.SingleClip);
    }

    public static void PlayAddFillerEffect()
    {
        
    }

    public static void PlayRemoveBowEffect()
    {
        PlaySound("bow_exp", AudioPlayMode.SingleClip);
    }

    /// <summary>
    /// State index 4 plays concrete_break after 0.2 seconds; any other index plays ice_exp.
    /// </summary>
    public static void PlayRemoveGumEffect(int stateIndex)
    {
        if (stateIndex == 4) PlaySound("concrete_break", AudioPlayMode.SingleClip, 0.2f);
        else PlaySound("ice_exp", AudioPlayMode.SingleClip);
    }

    public static void PlayCandiesDroppedEffect()
    {
        PlaySound("fish_fall", AudioPlayMode.SingleClip);
    }

    public static void PlayMixFieldEffect()
    {
        PlaySound("candy_mix");
    }

    /// <summary>
    /// A user move resets the counter, so the next chain of matches starts again at match_3.
    /// </summary>
    public static void PlayWrightUserActionEffect()
    {
        PlaySound("candy_wright");
        _currentMatchIndex = 0;
    }

    public static void PlayWrongUserActionEffect()
    {
        PlaySound("candy_wrong");
        _currentMatchIndex = 0;
    }

    public static void PlayTimerOutSound()
    {
        PlaySound("timer_out");
    }

    /// <summary>
    /// Stop requests skip the sound setting check, so a clip that started before sound was turned
    /// off can still be stopped.
    /// </summary>
    public static void StopTimerOutSound()
    {
        AudioManager.Instance.StopClip("timer_out");
    }
    public static void PlayBombFuseSound()
    {
        PlaySoundLooped("bomb_fuse", AudioPlayMode.SingleClip);
    }

    public static void StopBombFuseSound()
    {      
        AudioManager.Instance.StopClip("bomb_fuse");
    }

    /// <summary>
    /// The pre-explosion loop runs for 3.8 seconds, and the explosion clip is delayed by the same
    /// 3.8 seconds so it starts as the loop ends.
    /// </summary>
    public static void PlayBombExplosionEffect()
    {
        PlaySoundLooped("bomb_pre_exp", AudioPlayMode.SingleClip, timePlaying: 3.8f);
        PlaySound("bomb_exp", AudioPlayMode.SingleClip, 3.8f);
    }

    public static void PlayCrystalStrikeEffect()
    {
        PlaySound("crystal_strike", AudioPlayMode.SingleClip, 0.3f);
    }

    #endregion
}
