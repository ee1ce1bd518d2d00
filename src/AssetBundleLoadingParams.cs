/*
 * Carries the arguments AssetBundlesManager.LoadBundle needs: the bundle id, URL, cache version,
 * whether UnloadAllBundles may drop the bundle, and a callback run when loading finishes.
 */
using System;

public class AssetBundleLoadingParams
{
    public string BundleId;
    public string Url;
    public int Version;
    public bool UnloadOnSceneChange;
    public Action Callback;

    public AssetBundleLoadingParams(string bundleId, string url, int version, bool unloadOnSceneChange = true, Action callback = null)
    {
        BundleId = bundleId;
        Url = url;
        Version = version;
        UnloadOnSceneChange = unloadOnSceneChange;
        Callback = callback;
    }
}
