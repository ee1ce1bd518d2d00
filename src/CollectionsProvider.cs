/*
 * Reads the collections JSON from Unity Resources when Instance or Meta is first used, parses it
 * once with CollectionsJSONParser, and keeps the result for later calls.
 */
using UnityEngine;

public class CollectionsProvider
{
    const string ResourcesMetaPath = "Metadata/Collections";
    static CollectionsProvider _instance;
    CollectionsMetadata _meta;

    public static CollectionsProvider Instance
    {
        get
        {
            return _instance ?? (_instance = new CollectionsProvider());
        }
    }

    CollectionsProvider()
    {
        TextAsset asset = Resources.Load(ResourcesMetaPath, typeof(TextAsset)) as TextAsset;
        // An absent asset throws before any instance is stored, so the next access tries loading
        // again.
        if (asset == null)
        {
            throw new System.ArgumentException(string.Format("JSON not founded at path: {0}", ResourcesMetaPath));
        }

        _meta = CollectionsJSONParser.Get(asset.text);
    }

    public CollectionsMetadata Metadata
    {
        get
        {
            return _meta;
        }
    }

    public static CollectionsMetadata Meta
    {
        get
        {
            return Instance.Metadata;
        }
    }
}
