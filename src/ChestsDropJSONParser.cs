/*
 * Turns a JSON string describing chest drops into a ChestsDropMetadata tree. Get decodes the text
 * into a Hashtable and hands it to ParseRoot, which sends each top-level section to its own
 * parser. Map-like sections go through a ParseAll helper that calls the single-entry parser once
 * per key. Each entry parser walks its keys in a switch, fills the matching field and logs a
 * warning for any key it does not know, so unknown keys are skipped rather than failing the parse.
 * No state is kept between calls.
 */
using System.Collections;
using UnityEngine;

public class ChestsDropJSONParser
{
    /// <summary>
    /// The direct cast throws InvalidCastException when the decoded value is not a Hashtable, for
    /// example a top-level JSON array. A null result passes the cast and then fails in ParseRoot
    /// when its keys are read.
    /// </summary>
    public static ChestsDropMetadata Get(string json)
    {
        var ht = (Hashtable)JSON.JsonDecode(json);

        return ParseRoot(ht);
    }

    /// <summary>
    /// Keys the switch does not list leave the field at its default, so a missing Stars stays 0.
    /// </summary>
    private static ChestsDropMetadata.StarsForOpenChestMeta ParseStarsForOpenChest(Hashtable ht)
    {
        var meta = new ChestsDropMetadata.StarsForOpenChestMeta();

        foreach (var key in ht.Keys)
        {
            var val = ht[key];
            switch (key.ToString())
            {
                case "Stars":
                    // Numbers are unboxed as double and then truncated toward zero, so 2.9 becomes
                    // 2. A value that is not a boxed double throws InvalidCastException.
                    meta.Stars = (int)((double)val);
                    break;
                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }
        return meta;
    }

    private static System.Collections.Generic.Dictionary<string, ChestsDropMetadata.StarsForOpenChestMeta> ParseAllStarsForOpenChest(Hashtable ht)
    {
        var meta = new System.Collections.Generic.Dictionary<string, ChestsDropMetadata.StarsForOpenChestMeta>();

        foreach (var key in ht.Keys)
        {
            // Each value must itself be a JSON object, because the as cast gives null for anything
            // else and the nested parser then throws when it reads the keys.
            meta.Add(key.ToString(), ParseStarsForOpenChest(ht[key] as Hashtable));
        }
        return meta;
    }

    private static ChestsDropMetadata.SettingsMeta ParseSettings(Hashtable ht)
    {
        var meta = new ChestsDropMetadata.SettingsMeta();

        foreach (var key in ht.Keys)
        {
            var val = ht[key];
            switch (key.ToString())
            {
                case "OpenDailyChestPeriodSeconds":
                    // The period is kept in whole seconds, so 86400.5 is stored as 86400.
                    meta.OpenDailyChestPeriodSeconds = (int)((double)val);
                    break;
                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }
        return meta;
    }

    private static ChestsDropMetadata.DropByChestSetupMeta ParseDropByChestSetup(Hashtable ht)
    {
        var meta = new ChestsDropMetadata.DropByChestSetupMeta();

        foreach (var key in ht.Keys)
        {
            var val = ht[key];
            switch (key.ToString())
            {
                case "Profile":
                    // ToString accepts any non-null value, so a number here would be stored as its
                    // text.
                    meta.Profile = val.ToString();
                    break;
                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }
        return meta;
    }

    private static System.Collections.Generic.Dictionary<string, ChestsDropMetadata.DropByChestSetupMeta> ParseAllDropByChestSetup(Hashtable ht)
    {
        var meta = new System.Collections.Generic.Dictionary<string, ChestsDropMetadata.DropByChestSetupMeta>();

        foreach (var key in ht.Keys)
        {
            meta.Add(key.ToString(), ParseDropByChestSetup(ht[key] as Hashtable));
        }
        return meta;
    }

    private static ChestsDropMetadata.DropProfilesMeta.DropAwardsMeta ParseDropAwards(Hashtable ht)
    {
        var meta = new ChestsDropMetadata.DropProfilesMeta.DropAwardsMeta();

        foreach (var key in ht.Keys)
        {
            var val = ht[key];
            switch (key.ToString())
            {
                case "Chance":
                    // Chance is narrowed from double to float, keeping about seven significant
                    // digits.
                    meta.Chance = (float)((double)val);
                    break;
                case "Max":
                    meta.Max = (int)((double)val);
                    break;
                case "Min":
                    meta.Min = (int)((double)val);
                    break;
                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }
        return meta;
    }

    private static System.Collections.Generic.Dictionary<string, ChestsDropMetadata.DropProfilesMeta.DropAwardsMeta> ParseAllDropAwards(Hashtable ht)
    {
        var meta = new System.Collections.Generic.Dictionary<string, ChestsDropMetadata.DropProfilesMeta.DropAwardsMeta>();

        foreach (var key in ht.Keys)
        {
            meta.Add(key.ToString(), ParseDropAwards(ht[key] as Hashtable));
        }
        return meta;
    }

    private static ChestsDropMetadata.DropProfilesMeta ParseDropProfiles(Hashtable ht)
    {
        var meta = new ChestsDropMetadata.DropProfilesMeta();

        foreach (var key in ht.Keys)
        {
            var val = ht[key];
            switch (key.ToString())
            {
                case "MaxAwardsPerChest":
                    meta.MaxAwardsPerChest = (int)((double)val);
                    break;
                case "DropAwards":
                    // This replaces the empty dictionary from DropProfilesMeta's initializer. If
                    // the key is absent, that empty dictionary stays.
                    meta.DropAwards = ParseAllDropAwards(val as Hashtable);
                    break;
                case "MaxCollectionItemsPerChest":
                    meta.MaxCollectionItemsPerChest = (int)((double)val);
                    break;
                case "MinAwardsPerChest":
                    meta.MinAwardsPerChest = (int)((double)val);
                    break;
                case "MinCollectionItemsPerChest":
                    meta.MinCollectionItemsPerChest = (int)((double)val);
                    break;
                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }
        return meta;
    }

    private static System.Collections.Generic.Dictionary<string, ChestsDropMetadata.DropProfilesMeta> ParseAllDropProfiles(Hashtable ht)
    {
        var meta = new System.Collections.Generic.Dictionary<string, ChestsDropMetadata.DropProfilesMeta>();

        foreach (var key in ht.Keys)
        {
            meta.Add(key.ToString(), ParseDropProfiles(ht[key] as Hashtable));
        }
        return meta;
    }

    private static ChestsDropMetadata ParseRoot(Hashtable ht)
    {
        // Hashtable enumeration order is unspecified, but each case writes a separate field, so
        // the result does not depend on the order. An absent section leaves its field at the
        // default: the dictionaries stay empty and Settings stays null.
        var meta = new ChestsDropMetadata();

        foreach (var key in ht.Keys)
        {
            var val = ht[key];
            switch (key.ToString())
            {
                case "StarsForOpenChest":
                    meta.StarsForOpenChest = ParseAllStarsForOpenChest(val as Hashtable);
                    break;
                case "Settings":
                    meta.Settings = ParseSettings(val as Hashtable);
                    break;
                case "DropByChestSetup":
                    meta.DropByChestSetup = ParseAllDropByChestSetup(val as Hashtable);
                    break;
                case "DropProfiles":
                    meta.DropProfiles = ParseAllDropProfiles(val as Hashtable);
                    break;
                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }
        return meta;
    }
}
