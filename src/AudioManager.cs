/*
 * A single scene-wide instance plays named clips from Clips through a growing pool of child
 * AudioSources. Clips are indexed by name once in Awake, and every request reuses any idle source
 * or creates another. Play modes can refuse a request when the clip is already sounding, and a
 * looped clip can be given a time limit, after which a stop of every source playing it is queued
 * through AddLoadAction.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : AdvancedBehaviour
{
    public AudioClip[] Clips;

    private readonly Dictionary<string, AudioClip> _clipsByName = new Dictionary<string, AudioClip>();
    private readonly List<AudioSource> _audioSources = new List<AudioSource>();

    private static AudioManager _instance;
    public static AudioManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        // A later duplicate destroys its own object before touching any state, so the first
        // instance stays in charge.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        InitClipsDictionary();

        // Adds a listener only if the scene has none, since Unity needs one for audio to be heard.
        if (FindObjectOfType<AudioListener>() == null)
        {
            gameObject.AddComponent<AudioListener>();
        }

        _instance = this;
    }

    private void OnDestroy()
    {
        // This check keeps a destroyed duplicate from clearing the live instance.
        if (_instance == this)
            _instance = null;
    }

    public void PlayClip(string clipName, AudioPlayMode playMode = AudioPlayMode.ForcePlay, float delay = 0f)
    { 
        PlayClip(clipName, false, playMode, delay); 
    }

    public void PlayClipLooped(string clipName, AudioPlayMode playMode = AudioPlayMode.ForcePlay, float delay = 0f, float stopAfterTime = -1f)
    {
        PlayClip(clipName, true, playMode, delay, stopAfterTime);
    }

    public void PlayAfterClip(string clipName, string afterClipName, AudioPlayMode playMode = AudioPlayMode.ForcePlay)
    {
        var clip = GetAudioSource(clipName);
        var delay = 0f;
        if (clip != null && clip.isPlaying)
        {
            // Remaining time of the first playing source, e.g. a 4 s clip at 1.5 s delays the next
            // clip by 2.5 s; if nothing is playing, the delay stays 0.
            delay = clip.clip.length - clip.time;
        }
        PlayClip(afterClipName, playMode, delay);        
    }

    public void StopClip(string clipName)
    {
        _audioSources.ForEach(source =>
        {
            if (source.isPlaying && source.clip.name == clipName)
            {
                source.Stop();
            }
        });
    }

    private void PlayClip(string clipName, bool loop, AudioPlayMode playMode, float delay, float stopAfterTime = -1)
    {
        if (!_clipsByName.ContainsKey(clipName))
        {
            Debug.LogError("Can't play not inited clip: " + clipName);
            return;
        }

        if (playMode == AudioPlayMode.SingleClip && ClipIsPaying(clipName))
            return;

        // Refuses while any source of this clip is under halfway, e.g. a 4 s clip at 1.5 s is at
        // 0.375.
        if (playMode == AudioPlayMode.HalfLapping && _audioSources.Find(source => source.isPlaying && source.clip.name == clipName && source.time / source.clip.length < 0.5f) != null )
            return;

        var audioSource = GetAudioSource();
        audioSource.clip = _clipsByName[clipName];
        audioSource.loop = loop;

        if (delay <= 0) 
            audioSource.Play();
        else 
            audioSource.PlayDelayed(delay);

        if (stopAfterTime > 0)
        {
            var clip = clipName;
            // The limit counts from this call, not from the end of any delay.
            var endTime = Time.time + stopAfterTime;
            AddLoadAction(() => StopClip(clip), () => Time.time >= endTime);
        }
    }

    public AudioSource GetAudioSource(string clipName)
    {
        return _audioSources.Find(source => source.isPlaying && source.clip.name == clipName);
    }

    private AudioSource GetAudioSource()
    {
        return FindFreeAudioSource() ?? CreateNewAudioSource();
    }

    public bool ClipIsPaying(string clipName)
    {
        return GetAudioSource(clipName) != null;
    }

    private AudioSource FindFreeAudioSource()
    {
        return _audioSources.Find(source => !source.isPlaying);
    }

    private AudioSource CreateNewAudioSource()
    {
        var obj = new GameObject("AudioSource") { transform = { parent = transform } };
        var source = obj.AddComponent<AudioSource>();
        _audioSources.Add(source);
        return source;
    }

    private void InitClipsDictionary ()
    {
        foreach (AudioClip clip in Clips)
        {
            // Dictionary.Add throws if two clips share a name.
            _clipsByName.Add(clip.name, clip);
        }
    }    
}
