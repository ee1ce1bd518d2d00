/*
 * Builds a CollectionsMetadata tree from JSON text. Get decodes to a Hashtable, and ParseRoot
 * sends the General and Collections sections to their parsers. Each nested object has its own
 * switch-based parser that fills fields and logs a warning on unknown keys. Collections, their
 * Items and the Build Awards are maps, each handled by a ParseAll helper that calls the entry
 * parser once per key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectionsJSONParser
{
    public static CollectionsMetadata Get(string json)
    {
        // A top level that is not a JSON object fails this cast with InvalidCastException.
        var ht = (Hashtable)JSON.JsonDecode(json);

        return ParseRoot(ht);
    }

    private static CollectionsMetadata.GeneralMeta ParseGeneral(Hashtable ht)
    {
        var meta = new CollectionsMetadata.GeneralMeta();

        foreach (var key in ht.Keys)
        {
            var val = ht[key];
            switch (key.ToString())
            {
                case "MaxItemsPerChest":
                    // Integers arrive as boxed doubles and are truncated, so 3.7 becomes 3. Any
                    // other value type throws InvalidCastException on unboxing.
                    meta.MaxItemsPerChest = (int)((double)val);
                    break;
                case "ChanceFactorPerInventoryItem":
                    meta.ChanceFactorPerInventoryItem = (float)((double)val);
                    break;
                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }
        return meta;
    }

    private static CollectionsMetadata.CollectionsMeta.ItemsMeta ParseItems(Hashtable ht)
    {
        var meta = new CollectionsMetadata.CollectionsMeta.ItemsMeta();

        foreach (var key in ht.Keys)
        {
            var val = ht[key];
            switch (key.ToString())
            {
                case "ChestCountRequired":
                    meta.ChestCountRequired = (int)((double)val);
                    break;
                case "MaxCount":
                    meta.MaxCount = (int)((double)val);
                    break;
                case "DropSpriteName":
                    // Any non-null value is accepted and converted to text.
                    meta.DropSpriteName = val.ToString();
                    break;
                case "LevelRequired":
                    meta.LevelRequired = (int)((double)val);
                    break;
                case "DropChance":
                    meta.DropChance = (float)((double)val);
                    break;
                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }
        return meta;
    }

    private static Dictionary<string, CollectionsMetadata.CollectionsMeta.ItemsMeta> ParseAllItems(Hashtable ht)
    {
        var meta = new Dictionary<string, CollectionsMetadata.CollectionsMeta.ItemsMeta>();

        foreach (var key in ht.Keys)
        {
            meta.Add(key.ToString(), ParseItems(ht[key] as Hashtable));
        }
        return meta;
    }

    /// <summary>
    /// Each value must be a number. Every award key maps to its count truncated to int, so {"a":
    /// 10.0} gives a → 10.
    /// </summary>
    private static Dictionary<string, int> ParseAllAwards(Hashtable ht)
    {
        var meta = new Dictionary<string, int>();

        foreach (var key in ht.Keys)
        {
            meta.Add(key.ToString(), (int)((double)ht[key]));
        }
        return meta;
    }

    private static CollectionsMetadata.CollectionsMeta.BuildMeta ParseBuild(Hashtable ht)
    {
        var meta = new CollectionsMetadata.CollectionsMeta.BuildMeta();

        foreach (var key in ht.Keys)
        {
            var val = ht[key];
            switch (key.ToString())
            {
                case "IconSpriteName":
                    meta.IconSpriteName = val.ToString();
                    break;
                case "Awards":
                    meta.Awards = ParseAllAwards(val as Hashtable);
                    break;
                case "GrabTimes":
                    meta.GrabTimes = (int)((double)val);
                    break;
                case "LooseItems":
                    // This unboxes straight to bool, so the JSON must hold true or false. A number
                    // or string throws InvalidCastException.
                    meta.LooseItems = (bool)val;
                    break;
                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }
        return meta;
    }

    /// <summary>
    /// Items and Build are read independently. A missing Build leaves the field null, while a
    /// missing Items leaves the empty dictionary from the initializer.
    /// </summary>
    private static CollectionsMetadata.CollectionsMeta ParseCollections(Hashtable ht)
    {
        var meta = new CollectionsMetadata.CollectionsMeta();

        foreach (var key in ht.Keys)
        {
            var val = ht[key];
            switch (key.ToString())
            {
                case "Items":
                    meta.Items = ParseAllItems(val as Hashtable);
                    break;
                case "Build":
                    meta.Build = ParseBuild(val as Hashtable);
                    break;
                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }
        return meta;
    }

    /// <summary>
    /// Collection names become dictionary keys. A non-object value under a name gives null from the
    /// as cast and throws in ParseCollections.
    /// </summary>
    private static Dictionary<string, CollectionsMetadata.CollectionsMeta> ParseAllCollections(Hashtable ht)
    {
        var meta = new Dictionary<string, CollectionsMetadata.CollectionsMeta>();

        foreach (var key in ht.Keys)
        {
            // Dictionary.Add throws ArgumentException if two keys share the same string form.
            meta.Add(key.ToString(), ParseCollections(ht[key] as Hashtable));
        }
        return meta;
    }

    private static CollectionsMetadata ParseRoot(Hashtable ht)
    {
        // Hashtable key order is unspecified, but each case writes a separate field, so the result
        // does not depend on it. An absent General stays null.
        var meta = new CollectionsMetadata();

        foreach (var key in ht.Keys)
        {
            var val = ht[key];
            switch (key.ToString())
            {
                case "General":
                    meta.General = ParseGeneral(val as Hashtable);
                    break;
                case "Collections":
                    meta.Collections = ParseAllCollections(val as Hashtable);
                    break;
                default:
                    Debug.LogWarning("Unsupported gameplay settings parameter: " + key);
                    break;
            }
        }
        return meta;
    }
}
