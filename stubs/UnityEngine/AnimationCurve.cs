// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe: keys with tangents, evaluated by cubic Hermite
// interpolation between neighbouring keys and clamped outside the first and last key.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
            m_Keys.Insert(i, key);
            return i;
        }

        /// <summary>
        /// Outside the first and last key the end values are always held; this stub has no
        /// preWrapMode or postWrapMode, which in Unity can also loop or ping-pong the curve.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe a = m_Keys[i - 1], b = m_Keys[i];
            float dt = b.time - a.time;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent) || dt <= 0f) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }
}
