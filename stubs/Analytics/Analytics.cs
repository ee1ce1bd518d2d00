// Stand-in for Unity Analytics (UnityEngine.Analytics): events are recorded in a list and logged instead of being sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        internal static readonly List<KeyValuePair<string, IDictionary<string, object>>> Sent = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static bool enabled = true;
        public static bool initializeOnStartup = true;

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            // Only a disabled service is refused here, and initializeOnStartup changes nothing;
            // Unity also answers with results such as TooManyItems or SizeLimitReached for
            // oversized events, which this stub never returns.
            if (!enabled) return AnalyticsResult.AnalyticsDisabled;
            var data = eventData ?? new Dictionary<string, object>();
            Sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, data));
            Debug.Log("Analytics event " + customEventName + ": " + string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value)));
            return AnalyticsResult.Ok;
        }
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult LevelStart(int levelIndex, IDictionary<string, object> eventData = null) { return Level("level_start", levelIndex, eventData); }

        public static AnalyticsResult LevelComplete(int levelIndex, IDictionary<string, object> eventData = null) { return Level("level_complete", levelIndex, eventData); }

        public static AnalyticsResult LevelFail(int levelIndex, IDictionary<string, object> eventData = null) { return Level("level_fail", levelIndex, eventData); }

        static AnalyticsResult Level(string name, int levelIndex, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            data["level_index"] = levelIndex;
            return Analytics.CustomEvent(name, data);
        }
    }
}
