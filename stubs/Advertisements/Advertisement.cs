// Stand-in for Unity Ads (UnityEngine.Advertisements): a device with no ad to show, so IsReady is false
// and Show reports Failed, unless a test's own call sets Advertisement.TestAd: then an ad is ready and
// Show reports that result.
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
        // Set only by a test's own call: the result of the ad that is then ready to show.
        internal static ShowResult? TestAd;

        public static bool debugMode;

        public static bool isInitialized { get; private set; }

        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId = null)
        {
            return isInitialized && TestAd.HasValue;
        }

        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            var result = IsReady(placementId) ? TestAd.Value : ShowResult.Failed;
            if (result == ShowResult.Failed)
                Debug.LogWarning("Unity Ads: no ad ready for placement " + (placementId ?? "(default)"));
            if (showOptions != null && showOptions.resultCallback != null)
            {
                var callback = showOptions.resultCallback;
                ServiceCallbacks.Post(() => callback(result));
            }
        }
    }
}
