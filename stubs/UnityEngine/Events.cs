// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and
// persistent ones (a target and a public method name, set in a prefab description, copied by Instantiate).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        protected void Add(Delegate d) { (listeners ?? (listeners = new List<Delegate>())).Add(d); }
        protected void Remove(Delegate d) { listeners?.Remove(d); }
        protected Delegate[] Snapshot() { return listeners == null ? new Delegate[0] : listeners.ToArray(); }

        public void RemoveAllListeners() { listeners?.Clear(); }
    }

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        // As Unity: the persistent calls (a no-argument method of a live target) first, then the runtime listeners.
        public void Invoke()
        {
            foreach (var c in persistentCalls.ToArray())
                if (c.target != null) ((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), c.target, c.methodName))();
            foreach (UnityAction a in Snapshot()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        /// <summary>
        /// Only the runtime listeners are called here and in the two- and three-argument events
        /// below, and the persistent calls list is never read for them. Unity also invokes the
        /// persistent calls of generic events.
        /// </summary>
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Snapshot()) a(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> a in Snapshot()) a(arg0, arg1, arg2); }
    }
}
