/*
 * Plain data holder for chest-drop settings as ChestsDropJSONParser fills it: maps of stars, chest
 * setups and drop profiles keyed by name, plus one settings object. The dictionaries start empty,
 * so an absent section can be read without a null check, while Settings starts null.
 */
using System.Collections.Generic;

public class ChestsDropMetadata
{
    public class StarsForOpenChestMeta
    {
        public int Stars;
    }

    public class SettingsMeta
    {
        public int OpenDailyChestPeriodSeconds;
    }

    public class DropByChestSetupMeta
    {
        public string Profile;
    }

    public class DropProfilesMeta
    {
        public class DropAwardsMeta
        {
            public float Chance;
            public int Max;
            public int Min;
        }

        public int MaxAwardsPerChest;
        public int MaxCollectionItemsPerChest;
        public int MinAwardsPerChest;
        public int MinCollectionItemsPerChest;

        /// <summary>
        /// Keyed by award name, and left empty when a profile lists no awards.
        /// </summary>
        public Dictionary<string, DropAwardsMeta> DropAwards = new Dictionary<string, DropAwardsMeta>();
    }

    public SettingsMeta Settings;

    public Dictionary<string, StarsForOpenChestMeta> StarsForOpenChest = new Dictionary<string, StarsForOpenChestMeta>();
    public Dictionary<string, DropByChestSetupMeta> DropByChestSetup = new Dictionary<string, DropByChestSetupMeta>();
    public Dictionary<string, DropProfilesMeta> DropProfiles = new Dictionary<string, DropProfilesMeta>();
}
