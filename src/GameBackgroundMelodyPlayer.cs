/*
 * Plays the background music on Start and keeps its AudioSource muted whenever music is off,
 * re-checking on every settings change until destroyed.
 */
using UnityEngine;

public class GameBackgroundMelodyPlayer : BackgroundMelodyPlayer
{
    protected new void Awake()
    {
        base.Awake();
        // The mute state is applied in Awake, so it is already right when Start begins playback.
        PlayerSettingsOnOnSettingChanged();        
    }
	
	void Start ()
	{
        GameplaySettings.OnSettingChanged += PlayerSettingsOnOnSettingChanged;
        GetComponent<AudioSource>().Play();
	}

    void PlayerSettingsOnOnSettingChanged()
    {
        GetComponent<AudioSource>().mute = !GameplaySettings.IsMusicOn;
    }

    void OnDestroy()
    {
        GameplaySettings.OnSettingChanged -= PlayerSettingsOnOnSettingChanged;
    }
}
