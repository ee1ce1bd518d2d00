/*
 * Downloads the levels asset bundle once this component starts, through Unity's cache keyed by URL
 * and Version. The loaded bundle is then exposed through static members, so code without a
 * reference to the component can check readiness and read levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;

public class LevelsUpdateService : MonoBehaviour
{
    public string LevelsBundleUrl;
    public int Version;

    public static bool IsBundleReady
    {
        get { return _levelsBundle != null; }
    }

    public static AssetBundle LevelsBundle
    {
        get { return _levelsBundle; }
    }

    private static AssetBundle _levelsBundle;

    private void Awake()
    {
        // Keeps the component across scene loads, so the download coroutine is not stopped by a
        // scene change.
        DontDestroyOnLoad(this);
    }
    private void Start()
    {
        StartCoroutine(DownloadAndCacheLevelsBundle());
    }

    public static void UnloadBundle()
    {
        // Unload(true) also destroys assets already loaded from the bundle, not just the bundle
        // itself.
        if (_levelsBundle != null)
            _levelsBundle.Unload(true);
    }
    
    IEnumerator DownloadAndCacheLevelsBundle()
    {
        // LoadFromCacheOrDownload needs the cache system to be initialised, so the coroutine waits
        // one frame at a time until it is.
        while (!Caching.ready)
            yield return null;

        // The same URL with the same Version is served from the local cache. A different Version
        // makes Unity download the bundle again.
        using (WWW www = WWW.LoadFromCacheOrDownload(LevelsBundleUrl, Version))
        {
            yield return www;
            if (www.error != null)
                throw new Exception("WWW download had an error:" + www.error);

            _levelsBundle = www.assetBundle;
            Debug.Log("Levels asset bundle successfully loaded!");
            yield return null;
        }
    }
}
