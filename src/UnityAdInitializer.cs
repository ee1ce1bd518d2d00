/*
 * Initializes Unity Ads at start with the Android app id, skipping it when that id is null or
 * empty.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdInitializer : MonoBehaviour
{
    public string IosAppId;
    public string AndroidAppId;

    public string AppId
    {
        get
        {
            return AndroidAppId;
        }
    }

    // Use this for initialization
    void Start ()
    {
        var id = AppId;

        if(string.IsNullOrEmpty(id)) return;

        // The second argument turns on test mode in debug builds.
        Advertisement.Initialize(id, Debug.isDebugBuild);
    }
}
