// Stand-in for the Unity player loop: runs frames on simulated time and sends the engine messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationPause/Quit) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pendingScene;
        static bool quitRequested;
        internal static int templateDepth, deferDepth;
        internal static Scene activeScene;

        public static int FrameCount { get { return Time.frameCount; } }
        public static bool HasQuit { get; private set; }
        internal static bool IsLoading { get { return pendingScene != null || deferDepth > 0; } }

        public static IEnumerable<GameObject> RootObjects
        {
            get
            {
                foreach (var go in LiveObjects())
                    if (go.transform.parent == null) yield return go;
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameTime - 0.001); n > 0 && !HasQuit; n--) Frame();
        }

        public static void Frame()
        {
            Input.BeginFrame();
            Time.Advance(FrameTime);
            RunStarts();
            // This loop never sends FixedUpdate, whereas Unity calls it on a fixed timestep before
            // Update.
            Send(behaviours, "Update");
            Coroutines.RunFrame();
            Send(behaviours, "LateUpdate");
            // OnGUI is called once per frame here. Unity may call it several times a frame, once
            // for each GUI event such as layout and repaint.
            Send(behaviours, "OnGUI");
            ProcessDestroys();
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
            if (quitRequested) Quit();
        }

        public static void Pause(bool paused)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Send(mb, "OnApplicationPause", paused);
        }

        // Application.Quit: as in Unity, the player quits once the current frame is over.
        internal static void RequestQuit() { quitRequested = true; }

        public static void Quit()
        {
            if (HasQuit) return;
            HasQuit = true;
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed) Messages.Send(mb, "OnApplicationQuit");
            foreach (var go in new List<GameObject>(RootObjects)) DestroyNow(go);
        }

        public static void Reset()
        {
            foreach (var go in objects) MarkDestroyed(go);
            objects.Clear();
            behaviours.Clear();
            pendingStarts.Clear();
            pendingDestroys.Clear();
            Coroutines.running.Clear();
            pendingScene = null;
            templateDepth = deferDepth = 0;
            activeScene = default(Scene);
            HasQuit = quitRequested = false;
            Time.Reset();
            Resources.ClearCache();
            Input.Reset();
            PlayerPrefs.Reload();
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (var go in objects.ToArray())
                if (go.IsLive) yield return go;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void RequestLoad(string name) { pendingScene = name; }

        static void LoadNow(string name)
        {
            Action build;
            if (!builders.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var go in new List<GameObject>(RootObjects))
                if (!go.keepOnLoad) DestroyNow(go);
            objects.RemoveAll(g => g.destroyed);
            activeScene = new Scene(name);
            Time.levelLoadTime = Time.time;
            deferDepth++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                deferDepth--;
            }
            foreach (var go in new List<GameObject>(RootObjects))
                if (go.activeSelf) ActivateTree(go);
            SceneManager.RaiseLoaded(activeScene);
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (var mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.running) continue;
                    mb.started = true;
                    var m = Messages.Find(mb.GetType(), "Start", 0);
                    if (m == null) continue;
                    if (Messages.Call(mb, m, null) is IEnumerator e) mb.StartCoroutine(e);
                }
            }
        }

        static void Send(List<MonoBehaviour> list, string message)
        {
            foreach (var mb in list.ToArray())
            {
                if (!mb.running || !mb.started || mb.destroyed) continue;
                var m = Messages.Find(mb.GetType(), message, 0);
                if (m != null) Messages.Call(mb, m, null);
            }
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (deferDepth > 0 || mb.destroyed || !mb.gameObject.IsLive) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Messages.Send(mb, "Awake");
            }
            if (mb.running || !mb.enabledFlag || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            mb.running = true;
            Messages.Send(mb, "OnEnable");
            if (!mb.started && !mb.startQueued)
            {
                mb.startQueued = true;
                pendingStarts.Add(mb);
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.running) return;
            mb.running = false;
            Messages.Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.go == null || !mb.go.IsLive) return;
            if (mb.enabledFlag) { if (mb.go.activeInHierarchy) Activate(mb); }
            else Deactivate(mb);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (!go.IsLive || go.activeInHierarchy == wasActive) return;
            if (wasActive) DeactivateTree(go);
            else ActivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && go.activeInHierarchy) Activate(mb);
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf) ActivateTree(t.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) Deactivate(mb);
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf) DeactivateTree(t.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : float.MinValue));
        }

        static void ProcessDestroys()
        {
            var due = pendingDestroys.FindAll(p => p.Value <= Time.time);
            pendingDestroys.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due) DestroyNow(p.Key);
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.IsLive)
                {
                    if (go.activeInHierarchy) DeactivateTree(go);
                    SendDestroy(go);
                }
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Deactivate(mb);
                    if (mb.awoken) Messages.Send(mb, "OnDestroy");
                }
                c.go?.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Messages.Send(mb, "OnDestroy");
            foreach (var t in go.transform.children.ToArray()) SendDestroy(t.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var t in go.transform.children) MarkDestroyed(t.gameObject);
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (cache.TryGetValue(key, out found)) return found;
            for (var t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
            cache[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Find(mb.GetType(), name, args.Length);
            // Any message sent this way whose method returns IEnumerator is started as a
            // coroutine, Awake and OnEnable included. In Unity only some messages, such as Start,
            // run as coroutines, and Awake never does.
            if (m != null && Call(mb, m, args.Length == 0 ? null : args) is IEnumerator e && !mb.destroyed && mb.gameObject.activeInHierarchy)
                mb.StartCoroutine(e);
        }
    }
}
