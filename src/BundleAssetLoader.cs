/*
 * Loads one asset out of an asset bundle fetched through AssetBundlesManager. The constructor
 * starts the download and marks the bundle to survive UnloadAllBundles. IsDone reports when the
 * bundle is loaded. GetAsset loads the asset, then unloads the bundle while keeping the loaded
 * objects.
 */
using System;
using UnityEngine;

public class BundleAssetLoader : IAssetLoader
{
    public BundleAssetLoader(string bundleId, string assetUrl, int version, string assetId)
    {
        _bundleId = bundleId;
        _assetId = assetId;
        AssetBundlesManager.Instance.LoadBundle(bundleId, version, assetUrl, unloadOnSceneChange: false);
    }

    public bool IsDone
    {
        get { return AssetBundlesManager.Instance.AssetBundleIsLoaded(_bundleId); }
    }

    public UnityEngine.Object GetAsset()
    {
        if (!IsDone)
        {
            return null;
        }

        var asset = AssetBundlesManager.Instance.GetAssetBundle(_bundleId).LoadAsset(_assetId);
        // Passing false keeps the returned asset alive. The bundle is now gone, so IsDone turns
        // false and a second GetAsset returns null.
        AssetBundlesManager.Instance.UnloadBundle(_bundleId, false);

        return asset;
    }

    public UnityEngine.Object GetAsset(Type type)
    {
        if (!IsDone)
        {
            return null;
        }

        var asset = AssetBundlesManager.Instance.GetAssetBundle(_bundleId).LoadAsset(_assetId, type);
        AssetBundlesManager.Instance.UnloadBundle(_bundleId, false);

        return asset;
    }

    private string _assetId;
    private string _bundleId;
}
