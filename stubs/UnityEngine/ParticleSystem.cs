// Stand-in for Unity's UnityEngine.ParticleSystem: no particles; it "plays" for `duration` seconds of simulated
// time (forever when `loop`), starting when the component is made if playOnAwake. Simulate() leaves it paused.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop, playOnAwake = true;
        public bool enableEmission = true;

        [NonSerialized] bool started, playing;
        [NonSerialized] float startAt;
        readonly float createdAt = Time.time;

        public bool isPlaying
        {
            get
            {
                if (!started)
                {
                    started = true;
                    playing = playOnAwake;
                    startAt = createdAt;
                }
                if (playing && !loop && Time.time - startAt >= duration) playing = false;
                return playing;
            }
        }

        public void Play()
        {
            started = playing = true;
            startAt = Time.time;
        }

        public void Stop() { started = true; playing = false; }

        public void Simulate(float t, bool withChildren, bool restart) { Stop(); }
    }
}
