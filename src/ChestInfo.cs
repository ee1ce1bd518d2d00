/*
 * Pairs a chest's generated award list with its list of collection item keys, storing both lists
 * as given.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestInfo
{
    public List<AwardMeta> Awards;
    public List<string> CollectionItems;

    public ChestInfo(List<AwardMeta> awards, List<string> collectionItems)
    {
        Awards = awards;
        CollectionItems = collectionItems;
    }
}
