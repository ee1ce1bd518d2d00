/*
 * Wraps Resources.Load behind IAssetLoader. Loading is synchronous, so IsDone is always true and
 * each GetAsset call loads the path again.
 */
using System;
using UnityEngine;

public class ResourcesAssetLoader : IAssetLoader
{
    public ResourcesAssetLoader(string assetPath)
    {
        _assetPath = assetPath;
    }

    public bool IsDone
    {
        get { return true; }
    }

    public UnityEngine.Object GetAsset()
    {
        return Resources.Load(_assetPath);
    }

    public UnityEngine.Object GetAsset(Type type)
    {
        return Resources.Load(_assetPath, type);
    }

    private readonly string _assetPath;
}
