// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip: nothing is posed; each state keeps its
// time on simulated Time.time, so isPlaying turns false once a non-looping clip's length (1 s unless the clip says
// otherwise) has passed. With playAutomatically the default clip counts as started when the component was made.
// A prefab can list further clips in the stand-in field `animations`, and the default clip's animation events
// ("time:Method", sent to this object as the clip's time passes them) in the stand-in field `events`.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
    }

    public sealed class AnimationState
    {
        float baseTime, baseAt, rate = 1f;
        bool on;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        float Raw { get { return on ? baseTime + (Time.time - baseAt) * rate : baseTime; } }

        public float time
        {
            get { return Raw; }
            set { baseTime = value; baseAt = Time.time; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float speed
        {
            get { return rate; }
            set { baseTime = Raw; baseAt = Time.time; rate = value; }
        }

        public bool enabled
        {
            get { return on; }
            set { baseTime = Raw; baseAt = Time.time; on = value; }
        }

        internal void Start(float at)
        {
            baseTime = 0f;
            baseAt = at;
            on = true;
        }

        bool Loops
        {
            get
            {
                var m = wrapMode != WrapMode.Default ? wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
                return m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever;
            }
        }

        internal bool Finish(out float endAt)
        {
            endAt = 0f;
            if (!on || Loops || rate == 0f) return false;
            float t = Raw;
            if (rate > 0f ? t < length : t > 0f) return false;
            endAt = baseAt + ((rate > 0f ? length : 0f) - baseTime) / rate;
            on = false;
            baseTime = 0f;
            return true;
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public AnimationClip[] animations;
        public string[] events;
        [NonSerialized] float eventsDone = -1f;

        [NonSerialized] List<AnimationState> states;
        readonly List<string> queue = new List<string>();
        readonly float createdAt = Time.time;

        List<AnimationState> Prepare()
        {
            if (states == null)
            {
                states = new List<AnimationState>();
                if (animations != null)
                    foreach (var c in animations)
                        if (c != null) Find(c.name, true).clip = c;
                if (clip != null && playAutomatically) Find(clip.name, true).Start(createdAt);
            }
            if (clip != null) Find(clip.name, true);
            Advance();
            return states;
        }

        AnimationState Find(string name, bool add)
        {
            foreach (var s in states)
                if (s.name == name) return s;
            if (!add) return null;
            var state = new AnimationState(name, clip) { wrapMode = wrapMode };
            states.Add(state);
            return state;
        }

        /// <summary>
        /// Animation events fire, and queued clips start, only when a member runs Prepare (the
        /// indexer, isPlaying, Play, Stop, the enumerator), not once per frame as in Unity. A clip
        /// that ends between two queries starts the next queued clip at the moment it ended, not at
        /// the later query.
        /// </summary>
        void Advance()
        {
            var d = events != null && clip != null ? Find(clip.name, false) : null;
            if (d != null && d.enabled)
            {
                float t = Math.Min(d.time, d.length), from = eventsDone;
                eventsDone = t;
                foreach (var e in events)
                {
                    var p = e.Split(':');
                    float at = float.Parse(p[0], System.Globalization.CultureInfo.InvariantCulture);
                    if (at > from && at <= t) gameObject.SendMessage(p[1], null, SendMessageOptions.DontRequireReceiver);
                }
            }
            float end = 0f;
            bool ended = false;
            foreach (var s in states)
                if (s.Finish(out float e)) { ended = true; end = Math.Max(end, e); }
            while (ended && queue.Count > 0 && !IsPlayingAny())
            {
                var next = Find(queue[0], false);
                queue.RemoveAt(0);
                if (next == null) continue;
                next.Start(end);
                ended = next.Finish(out end);
            }
        }

        bool IsPlayingAny()
        {
            foreach (var s in states)
                if (s.enabled) return true;
            return false;
        }

        public AnimationState this[string name]
        {
            get
            {
                Prepare();
                return Find(name, false);
            }
        }

        public bool isPlaying
        {
            get
            {
                Prepare();
                return IsPlayingAny();
            }
        }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation)
        {
            var s = this[animation];
            if (s == null) return false;
            foreach (var o in states)
                if (o != s) o.enabled = false;
            queue.Clear();
            if (!s.enabled)
            {
                s.Start(Time.time);
                eventsDone = -1f;
            }
            return true;
        }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }

        /// <summary>
        /// In Unity, PlayQueued plays a duplicate of the named state ("Queued Clone"), so the same
        /// clip can run twice; this stub queues and returns the named state itself.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queueMode)
        {
            var s = this[animation];
            if (s == null) return null;
            if (queueMode == QueueMode.PlayNow || !IsPlayingAny()) Play(animation);
            else queue.Add(animation);
            return s;
        }

        public void Stop()
        {
            foreach (var s in Prepare()) { s.enabled = false; s.time = 0f; }
            queue.Clear();
        }

        public void Stop(string name)
        {
            var s = this[name];
            if (s == null) return;
            s.enabled = false;
            s.time = 0f;
        }

        public void Rewind(string name)
        {
            var s = this[name];
            if (s != null) s.time = 0f;
        }

        /// <summary>
        /// Sample does nothing here; Unity's applies the current state of all enabled animations to
        /// the object at once.
        /// </summary>
        public void Sample() { }

        public void AddClip(AnimationClip clip, string newName)
        {
            Prepare();
            Find(newName, true).clip = clip;
        }

        public IEnumerator GetEnumerator() { return Prepare().ToArray().GetEnumerator(); }
    }
}
