// Stand-in for Unity's UnityEngine.Input: fed by the start and tests. QueueKey/QueueTouch queue one input state per
// frame; EngineLoop calls BeginFrame at the start of each frame, which takes the next one. A touch is also seen as
// mouse button 0 (down on Began, held on Began/Moved/Stationary, up on Ended/Canceled) during that frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Queue<object> pending = new Queue<object>();
        static KeyCode keyDown, keyUp;
        static Touch? touch;
        static Vector2 lastTouchPosition;
        static Vector3 mouse;

        public static void QueueKey(KeyCode key) { lock (pending) pending.Enqueue(key); }

        public static void QueueTouch(Vector2 position, TouchPhase phase)
        {
            lock (pending) pending.Enqueue(new Touch { position = position, phase = phase });
        }

        internal static void BeginFrame()
        {
            keyUp = keyDown;
            keyDown = KeyCode.None;
            touch = null;
            object next;
            lock (pending)
            {
                if (pending.Count == 0) return;
                next = pending.Dequeue();
            }
            if (next is KeyCode k)
            {
                keyDown = k;
                return;
            }
            var t = (Touch)next;
            t.deltaPosition = t.phase == TouchPhase.Began ? Vector2.zero : t.position - lastTouchPosition;
            lastTouchPosition = t.position;
            mouse = t.position;
            touch = t;
        }

        internal static void Reset()
        {
            lock (pending) pending.Clear();
            keyDown = keyUp = KeyCode.None;
            touch = null;
            lastTouchPosition = Vector2.zero;
            mouse = Vector3.zero;
        }

        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && keyDown == key; }
        /// <summary>
        /// GetKey is true only in the one frame in which the queued key is taken, unlike Unity,
        /// where it stays true for every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return GetKeyDown(key); }
        public static bool GetKeyUp(KeyCode key) { return key != KeyCode.None && keyUp == key; }

        /// <summary>
        /// At most one touch exists per frame here, so this is 0 or 1, unlike Unity, which reports
        /// every finger touching the screen.
        /// </summary>
        public static int touchCount { get { return touch.HasValue ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || !touch.HasValue) throw new System.ArgumentException("Index out of bounds.");
            return touch.Value;
        }

        public static Vector3 mousePosition { get { return mouse; } }

        static bool Phase(int button, params TouchPhase[] phases)
        {
            if (button != 0 || !touch.HasValue) return false;
            return System.Array.IndexOf(phases, touch.Value.phase) >= 0;
        }

        public static bool GetMouseButtonDown(int button) { return Phase(button, TouchPhase.Began); }
        public static bool GetMouseButton(int button) { return Phase(button, TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary); }
        public static bool GetMouseButtonUp(int button) { return Phase(button, TouchPhase.Ended, TouchPhase.Canceled); }
    }
}
