/*
 * Data holder for collection settings: a General block and a map from collection name to its items
 * and build data. It also has a lookup that finds an item by id across all collections.
 */
using System.Collections.Generic;

public class CollectionsMetadata
{
    public class GeneralMeta
    {
        public int MaxItemsPerChest;
        public float ChanceFactorPerInventoryItem;
    }

    public class CollectionsMeta
    {
        public class ItemsMeta
        {
            public int ChestCountRequired;
            public int MaxCount;
            public string DropSpriteName;
            public int LevelRequired;
            public float DropChance;
        }

        public class BuildMeta
        {
            public Dictionary<string, int> Awards = new Dictionary<string, int>();
            public string IconSpriteName;
            public int GrabTimes;
            public bool LooseItems;
        }

        public Dictionary<string, ItemsMeta> Items = new Dictionary<string, ItemsMeta>();
        public BuildMeta Build;
    }

    public GeneralMeta General;

    public Dictionary<string, CollectionsMeta> Collections = new Dictionary<string, CollectionsMeta>();

    /// <summary>
    /// Scans every collection's Items in turn and returns the first entry whose key equals itemId,
    /// or null when none matches. If an id appears in two collections, the one returned depends on
    /// dictionary enumeration order.
    /// </summary>
    public CollectionsMeta.ItemsMeta FindCollectionItem(string itemId)
    {
        foreach (var iter in Collections)
        {
            foreach (var subIter in iter.Value.Items)
            {
                if (subIter.Key == itemId)
                {
                    return subIter.Value;
                }
            }
        }

        return null;
    }
}
