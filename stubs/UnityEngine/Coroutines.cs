// Stand-in for Unity's coroutine types (YieldInstruction, Coroutine, WaitForSeconds, CustomYieldInstruction, AsyncOperation)
// and the scheduler that steps coroutines once a frame on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal float waitUntil;
        internal int lastFrame;
        internal CustomYieldInstruction waitingOn;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction { }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (Object.IsNull(owner) || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                return c;
            }
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in running)
                if (c.owner == owner && match(c)) c.done = true;
        }

        static void Step(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            c.waitingOn = null;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            var y = c.routine.Current;
            // Only WaitForSeconds and CustomYieldInstruction delay the routine here. Any other
            // yielded value, including a Coroutine, resumes it on the next frame, whereas Unity
            // waits for a yielded Coroutine to finish.
            if (y is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
            else c.waitingOn = y as CustomYieldInstruction;
        }

        static bool Waiting(Coroutine c)
        {
            if (c.lastFrame == Time.frameCount || Time.time + 0.0001f < c.waitUntil) return true;
            return c.waitingOn != null && c.waitingOn.keepWaiting;
        }

        internal static void RunFrame()
        {
            foreach (var c in running.ToArray())
            {
                if (c.done) continue;
                if (Object.IsNull(c.owner) || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (!Waiting(c)) Step(c);
            }
            running.RemoveAll(c => c.done);
        }
    }
}
