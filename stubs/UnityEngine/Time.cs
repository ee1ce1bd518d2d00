// Stand-in for Unity's UnityEngine.Time: simulated time, advanced a fixed step per frame by EngineLoop.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        static double scaledTotal, unscaledTotal;

        public static float time { get { return (float)scaledTotal; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get { return (float)unscaledTotal; } }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// This is the simulated unscaled time rather than the wall clock that Unity reports, so it
        /// moves only as frames are advanced.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }

        internal static float levelLoadTime;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTotal += step;
            deltaTime = step * scale;
            scaledTotal += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            scaledTotal = unscaledTotal = 0.0;
            deltaTime = unscaledDeltaTime = levelLoadTime = 0f;
            frameCount = 0;
        }
    }
}
