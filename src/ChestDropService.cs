/*
 * Builds the contents of a chest from drop tables. The chest index selects a drop profile, the
 * profile's award table is rolled into a list of distinct awards, and the collection catalogue is
 * rolled into item keys the player may still gain. Both rolls repeat until the profile minimum is
 * met, then drop random entries down to the profile maximum. The results are returned together in
 * a ChestInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ChestDropService
{
    public static ChestInfo GenerateChestDrop(int chestIndex)
    {
        var currentDropProfile = GetCurrentDropProfile(chestIndex);
        var chestAwards = GenearteChestAwards(currentDropProfile);
        var chestCollecionItems = GenearteChestCollectionItems(currentDropProfile, chestIndex);
        
        return new ChestInfo(chestAwards, chestCollecionItems);
    }

    /// <summary>
    /// Keys are chest indexes stored as strings. The profile whose key is the largest one not above
    /// chestIndex wins, whatever the enumeration order. Example: keys "0", "5" and "10" with
    /// chestIndex 7 select "5". Returns null if every key is above chestIndex.
    /// </summary>
    private static ChestsDropMetadata.DropProfilesMeta GetCurrentDropProfile(int chestIndex)
    {
        ChestsDropMetadata.DropProfilesMeta currentDropProfile = null;
        int beforeChestIndexCount = -1;
        foreach (var dropChestSetup in ChestsDropProvider.Meta.DropByChestSetup)
        {
            var dropAfterChestIndex = int.Parse(dropChestSetup.Key);
            if (chestIndex >= dropAfterChestIndex && dropAfterChestIndex >= beforeChestIndexCount)
            {
                beforeChestIndexCount = dropAfterChestIndex;
                currentDropProfile = ChestsDropProvider.Meta.DropProfiles[dropChestSetup.Value.Profile];
            }
        }

        return currentDropProfile;
    }
    
    private static List<AwardMeta> GenearteChestAwards(ChestsDropMetadata.DropProfilesMeta profile)
    {
        var chestAwards = new List<AwardMeta>();
        
        // Each pass rolls every award once and never adds an id twice, so the loop ends only once
        // MinAwardsPerChest distinct ids have been hit.
        do
        {
            foreach (var dropAwardInfo in profile.DropAwards)
            {
                if (Random.value <= dropAwardInfo.Value.Chance)
                {
                    if (chestAwards.Find(meta => meta.Id == dropAwardInfo.Key) == null)
                    {
                        // The integer Random.Range excludes its upper bound, hence Max + 1 so that
                        // Max itself can drop.
                        chestAwards.Add(new AwardMeta(dropAwardInfo.Key, Random.Range(dropAwardInfo.Value.Min, dropAwardInfo.Value.Max + 1), false));    
                    }
                }
            }
        }
        while (chestAwards.Count < profile.MinAwardsPerChest);

        // Surplus awards are removed at random positions until MaxAwardsPerChest remain.
        while (chestAwards.Count > profile.MaxAwardsPerChest)
        {
            chestAwards.RemoveAt(Random.Range(0, chestAwards.Count));
        }
        
        return chestAwards;
    }

    private static List<string> GenearteChestCollectionItems(ChestsDropMetadata.DropProfilesMeta profile, int chestIndex)
    {
        var chestCollectionItems = new List<string>();
        var lastUnlockedLevelIndex = GameDbController.Instance.GetLastUnlockedLevelIndex();
        bool hasCandidates;
        
        do
        {
            hasCandidates = false;
            foreach (var collection in CollectionsProvider.Meta.Collections.Values)
            {
                foreach (var item in collection.Items)
                {
                    var itemMeta = item.Value;
                    var currentCount = GameDbController.Instance.ItemCountInCollection(item.Key);
                    // Each copy already owned scales the chance by the factor once more. Example:
                    // DropChance 0.5 with factor 0.5 and 2 owned gives 0.5 * 0.25 = 0.125.
                    var dropChance = itemMeta.DropChance * Mathf.Pow(CollectionsProvider.Meta.General.ChanceFactorPerInventoryItem, currentCount);
                    // An item counts as a candidate when it is eligible with a positive chance,
                    // whether or not the roll below picks it. When a whole pass finds no
                    // candidate, the loop stops even below the minimum.
                    if (lastUnlockedLevelIndex >= itemMeta.LevelRequired && chestIndex >= itemMeta.ChestCountRequired &&
                        dropChance > 0 && currentCount < itemMeta.MaxCount && !chestCollectionItems.Contains(item.Key))
                    {
                        hasCandidates = true;
                    }
                    if (lastUnlockedLevelIndex >= itemMeta.LevelRequired && 
                        chestIndex >= itemMeta.ChestCountRequired && 
                        Random.value <= dropChance && 
                        currentCount < itemMeta.MaxCount &&
                        !chestCollectionItems.Contains(item.Key))
                    {
                        chestCollectionItems.Add(item.Key);
                    }
                }
            }
        }
        while (hasCandidates && chestCollectionItems.Count < profile.MinCollectionItemsPerChest);

        // Surplus items are removed at random positions down to MaxCollectionItemsPerChest.
        while (chestCollectionItems.Count > profile.MaxCollectionItemsPerChest)
        {
            chestCollectionItems.RemoveAt(Random.Range(0, chestCollectionItems.Count));
        }
        
        return chestCollectionItems;
    }
}
