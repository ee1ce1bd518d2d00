/*
 * Loads the chest drop JSON from Resources on first access to Instance or Meta, parses it once,
 * and serves the cached result afterwards.
 */
using UnityEngine;

public class ChestsDropProvider
{
    const string ResourcesMetaPath = "Metadata/ChestsDrop";
    static ChestsDropProvider _instance;
    ChestsDropMetadata _meta;

    public static ChestsDropProvider Instance
    {
        get
        {
            return _instance ?? (_instance = new ChestsDropProvider());
        }
    }

    ChestsDropProvider()
    {
        TextAsset asset = Resources.Load(ResourcesMetaPath, typeof(TextAsset)) as TextAsset;
        // A missing asset throws here, leaving _instance null, so each later access retries the
        // load.
        if (asset == null)
        {
            throw new System.ArgumentException(string.Format("JSON not founded at path: {0}", ResourcesMetaPath));
        }

        _meta = ChestsDropJSONParser.Get(asset.text);
    }

    public ChestsDropMetadata Metadata
    {
        get
        {
            return _meta;
        }
    }

    public static ChestsDropMetadata Meta
    {
        get
        {
            return Instance.Metadata;
        }
    }
}
