// Stand-in for Unity's AudioClip, AudioSource and AudioListener: no sound; a source "plays" its clip for the
// clip's length (1 s unless set) of unscaled simulated time, so isPlaying and time behave as the callers expect.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;

        [NonSerialized] float startAt;
        [NonSerialized] bool playing;

        float Elapsed { get { return Time.unscaledTime - startAt; } }

        public bool isPlaying
        {
            get
            {
                if (playing && !loop && (clip == null || Elapsed >= clip.length)) playing = false;
                return playing;
            }
        }

        public float time
        {
            get
            {
                if (!isPlaying || clip == null || clip.length <= 0f || Elapsed < 0f) return 0f;
                return loop ? Elapsed % clip.length : Elapsed;
            }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            startAt = Time.unscaledTime + delay;
            playing = clip != null;
        }

        public void Stop() { playing = false; }
    }

    public class AudioListener : Behaviour
    {
    }
}
