/*
 * Downloads asset bundles through Unity's WWW cache and keeps the loaded bundles by id. LoadBundle
 * registers a BundleLoader. Each Update, ProcessBundleLoadersFinish stores finished bundles,
 * restarts a failed or slow download once with a plain WWW request, and runs the callbacks. Ids
 * registered with unloadOnSceneChange false are skipped by UnloadAllBundles but not by
 * UnloadBundle. Instance creates a persistent host object on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AssetBundlesManager : AdvancedBehaviour
{
    /// <summary>
    /// Seconds allowed per pending loader; the limit scales with how many are in flight. Example:
    /// with 3 loaders, a download is restarted after 45 seconds.
    /// </summary>
    private const float LoadFromCashTimeoutForOneLoader = 15;

    private static AssetBundlesManager _instance;
    public static AssetBundlesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // AddComponent runs Awake at once, which marks the manager to survive scene loads.
                var gameObject = new GameObject("AssetBundlesManager");
                gameObject.AddComponent<AssetBundlesManager>();
                _instance = gameObject.GetComponent<AssetBundlesManager>();
            }
            return _instance;
        }
    }

    private readonly Dictionary<string, BundleLoader> _bundleLoaders = new Dictionary<string, BundleLoader>();
    private readonly Dictionary<string, AssetBundle> _assetsBundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Ids that UnloadAllBundles leaves loaded.
    /// </summary>
    private readonly List<string> _unloadableBundleIds = new List<string>();

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void Update()
    {
        ProcessBundleLoadersFinish();
    }

    private class BundleLoader
    {
        /// <summary>
        /// Real time, so a paused or scaled Time.timeScale does not stretch the timeout.
        /// </summary>
        public float StartTime;
        public WWW Loader;
        /// <summary>
        /// Once true, the restart branch skips this entry, so a retried download is only ever
        /// removed when done, whatever its error.
        /// </summary>
        public bool IsRestarted;
        public Action Callback;
        /// <summary>
        /// The first request, kept so its bundle can still be used if the retry finishes without
        /// one.
        /// </summary>
        public WWW BackLoader;

        public BundleLoader(WWW loader, bool isRestarted = false, Action callback = null)
        {
            StartTime = Time.realtimeSinceStartup;
            Loader = loader;
            IsRestarted = isRestarted;
            Callback = callback;
        }
    }

    private void ProcessBundleLoadersFinish()
    {
        if (_bundleLoaders.Count == 0)
        {
            return;
        }

        var loadersIdsForDelete = new List<string>();
        var loadersIdsForRestart = new List<string>();

        var loadersCount = _bundleLoaders.Count;

        foreach (var key in _bundleLoaders.Keys)
        {
            // A loader gets one retry, on error or on timeout, before any isDone check. An errored
            // first attempt is therefore restarted rather than dropped.
            if ((_bundleLoaders[key].Loader.error != null ||
                (Time.realtimeSinceStartup - _bundleLoaders[key].StartTime) >= loadersCount * LoadFromCashTimeoutForOneLoader) && !_bundleLoaders[key].IsRestarted)
            {
                Debug.LogWarning("Error on loading bundle: " + key + " error: " + _bundleLoaders[key].Loader.error + " Try to restart downloading");
                loadersIdsForRestart.Add(key);
                continue;
            }

            // The callback runs whether or not a bundle was stored, so callers must check
            // AssetBundleIsLoaded afterwards.
            if (_bundleLoaders[key].Loader.isDone)
            {
                if (_bundleLoaders[key].Loader.error == null)
                {
                    if (_bundleLoaders[key].Loader.assetBundle != null)
                    {
                        _assetsBundles.Add(key, _bundleLoaders[key].Loader.assetBundle);
                    }
                    else if(_bundleLoaders[key].BackLoader != null && _bundleLoaders[key].BackLoader.assetBundle != null)
                    {
                        _assetsBundles.Add(key, _bundleLoaders[key].BackLoader.assetBundle);
                    }
                }

                loadersIdsForDelete.Add(key);
            }
        }

        // Restarts and removals happen after the loop because a Dictionary cannot be modified
        // while its keys are being enumerated.
        foreach (var id in loadersIdsForRestart)
        {
            var loader = _bundleLoaders[id].Loader;
            var url = _bundleLoaders[id].Loader.url;
            var callback = _bundleLoaders[id].Callback;
            _bundleLoaders.Remove(id);

            // The retry uses new WWW(url) rather than LoadFromCacheOrDownload, and it carries the
            // original callback forward.
            _bundleLoaders[id] = new BundleLoader(new WWW(url), isRestarted: true, callback: callback);
            _bundleLoaders[id].BackLoader = loader;
        }

        foreach (var id in loadersIdsForDelete)
        {
            var callback = _bundleLoaders[id].Callback;
            _bundleLoaders.Remove(id);
            if (callback != null)
            {
                callback();
            }
        }
    }

    public void UnloadAllBundles(bool unloadAllResources = true)
    {
        if (_assetsBundles.Count == 0)
        {
            return;
        }

        var bundlesIdsForDelete = new List<string>();

        foreach (var key in _assetsBundles.Keys)
        {
            // Bundles on the keep list stay in _assetsBundles; all others are unloaded and then
            // removed in a second pass.
            if (!_unloadableBundleIds.Exists((s) => s == key))
            {
                _assetsBundles[key].Unload(unloadAllResources);
                bundlesIdsForDelete.Add(key);
            }
        }

        foreach (var id in bundlesIdsForDelete)
        {
            _assetsBundles.Remove(id);
        }
    }

    public void UnloadBundle(string bundleName, bool unloadAllResources = true)
    {
        if (!AssetBundleIsLoaded(bundleName))
        {
            return;
        }
        _assetsBundles[bundleName].Unload(unloadAllResources);
        _assetsBundles.Remove(bundleName);
    }

    public bool AssetBundleIsLoaded(string bundleName)
    {
        return _assetsBundles.ContainsKey(bundleName);
    }

    public bool AssetBundleIsLoading(string bundleName)
    {
        return _bundleLoaders.ContainsKey(bundleName);
    }

    public AssetBundle GetAssetBundle(string bundleName)
    {
        if (AssetBundleIsLoaded(bundleName))
        {
            return _assetsBundles[bundleName];
        }
        return null;
    }

    public void RegisterAssetBundle(string bundleName, AssetBundle bundle, bool unloadOnSceneChange = true)
    {
        // The keep flag is recorded even when the id is already loaded; an existing bundle is
        // never replaced.
        if (!unloadOnSceneChange && !_unloadableBundleIds.Exists((s) => s == bundleName))
            _unloadableBundleIds.Add(bundleName);

        if (AssetBundleIsLoaded(bundleName))
        {
            return;
        }

        _assetsBundles.Add(bundleName, bundle);
    }

    public void LoadBundle(string bundleName, int version, string bundleUrl, bool unloadOnSceneChange = true, Action callback = null)
    {
        LoadBundle(new AssetBundleLoadingParams(bundleName, bundleUrl, version, unloadOnSceneChange, callback));
    }

    public void LoadBundle(AssetBundleLoadingParams bundleParams)
    {
        if (!bundleParams.UnloadOnSceneChange && !_unloadableBundleIds.Exists((s) => s == bundleParams.BundleId))
            _unloadableBundleIds.Add(bundleParams.BundleId);

        // A repeat request for a loaded or in-flight id is ignored, so its callback is never run.
        if (AssetBundleIsLoaded(bundleParams.BundleId) || AssetBundleIsLoading(bundleParams.BundleId))
        {
            return;
        }

        var loader = WWW.LoadFromCacheOrDownload(bundleParams.Url, bundleParams.Version);
        _bundleLoaders.Add(bundleParams.BundleId, new BundleLoader(loader, callback: bundleParams.Callback));
    }
}
