// Stand-in for DOTween (DG.Tweening): tweens that move, scale and fade their target over their
// duration (DOTween's default OutQuad ease), alone or in sequences, driven each frame by a hidden
// runner object (created on first use, kept across scenes). A tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal bool done;

        internal abstract void Goto(float time);
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> begin;
        Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            TweenRunner.Add(this);
        }

        internal override void Goto(float time)
        {
            if (done) return;
            if (target == null)
            {
                done = true;
                return;
            }
            if (apply == null) apply = begin();
            float p = duration <= 0f ? 1f : Mathf.Clamp01(time / duration);
            // The ease is fixed to OutQuad here; DOTween lets each tween choose another with
            // SetEase.
            apply(1f - (1f - p) * (1f - p));
            done = p >= 1f;
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal Sequence() { TweenRunner.Add(this); }

        internal override void Goto(float time)
        {
            done = true;
            foreach (var item in items)
            {
                if (time >= item.Key) item.Value.Goto(time - item.Key);
                done &= item.Value.done;
            }
        }

        internal void Insert(float at, Tween t)
        {
            TweenRunner.Remove(t);
            items.Add(new KeyValuePair<float, Tween>(at, t));
            duration = Mathf.Max(duration, at + t.duration);
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.duration, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.Insert(atPosition, t);
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.x;
                return p => { var v = target.localPosition; v.x = Snap(from + (endValue - from) * p, snapping); target.localPosition = v; };
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.y;
                return p => { var v = target.localPosition; v.y = Snap(from + (endValue - from) * p, snapping); target.localPosition = v; };
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.localScale;
                return p => target.localScale = Vector3.Lerp(from, endValue, p);
            });
        }

        static float Snap(float v, bool snapping) { return snapping ? Mathf.Round(v) : v; }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return p => { var c = target.color; c.a = from + (endValue - from) * p; target.color = c; };
            });
        }
    }

    internal static class TweenRunner
    {
        static Runner runner;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                t.Goto(t.elapsed += dt);
                if (t.done) Remove(t);
            }
        }

        internal class Runner : MonoBehaviour
        {
            void Update()
            {
                Step(Time.deltaTime);
            }
        }
    }
}
