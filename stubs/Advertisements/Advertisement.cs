// Stand-in for Unity Ads (UnityEngine.Advertisements): a device with no ad to show, so IsReady is false
// and Show reports Failed, unless the setting GAME_AD_RESULT (finished, skipped or failed) gives the
// device an ad: then an ad is ready and Show reports that it ended so.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // How the device's ad ends, as GAME_AD_RESULT says; unset, the device has no ad.
        static ShowResult? Ad
        {
            get
            {
                ShowResult result;
                return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_AD_RESULT"), true, out result) ? result : (ShowResult?)null;
            }
        }

        public static bool debugMode;

        public static bool isInitialized { get; private set; }

        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId = null)
        {
            return isInitialized && Ad.HasValue;
        }

        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            bool ready = IsReady(placementId);
            var result = ready ? Ad.Value : ShowResult.Failed;
            if (!ready)
                Debug.LogWarning("Unity Ads: no ad ready for placement " + (placementId ?? "(default)"));
            if (showOptions != null && showOptions.resultCallback != null)
            {
                var callback = showOptions.resultCallback;
                ServiceCallbacks.Post(() => callback(result));
            }
        }
    }
}
