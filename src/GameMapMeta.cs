/*
 * Builds the map description (sectors, bonus levels and per-level award items) from an XML text
 * asset in a single forward pass of an XmlReader. The parser remembers which section it is in,
 * through currentHeader, and holds the sector, level or award currently being built. Start
 * elements create objects and fill in their lock data; end elements add the finished objects to
 * GameMapMeta. AwardMeta can also be read from a decoded JSON table and round-tripped through a
 * semicolon-separated string.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;
using System.IO;

/// <summary>
/// An award entry: an item id, its count, and a JustNotify flag that only the string form sets.
/// </summary>
public class AwardMeta
{
    public string Id;
    public int Count;
    public bool JustNotify;

    public AwardMeta(string id, int count, bool justNotify = false)
    {
        Id = id;
        Count = count;
        JustNotify = justNotify;
    }

    /// <summary>
    /// A null table gives an empty list. A plain value makes the key the id, so {"x": 3} gives id
    /// "x" with count 3. A nested table joins outer and inner keys, so {"x": {"y": 2}} gives id
    /// "xy" with count 2. Order follows Hashtable enumeration, and JustNotify is always false here.
    /// </summary>
    public static List<AwardMeta> ParseFromJson(Hashtable table)
    {
        var items = new List<AwardMeta>();

        if (table == null)
            return items;

        foreach (string k in table.Keys)
        {
            var itemTable = table[k] as Hashtable;
            if (itemTable == null)
            {
                items.Add(new AwardMeta(k, int.Parse(table[k].ToString())));
            }
            else
            {
                foreach (string s in itemTable.Keys)
                {
                    string id = k + s;
                    int amount = int.Parse(itemTable[s].ToString());
                    items.Add(new AwardMeta(id, amount));
                }
            }
        }

        return items;
    }

    public override string ToString()
    {
        // Produces "id;count", with ";n" appended when JustNotify is set, which is the form
        // FromString reads back.
        return Id + ";" + Count + (JustNotify ? ";n" : "");
    }

    /// <summary>
    /// Returns null for null, empty or semicolon-free text. Any third part turns JustNotify on
    /// whatever it says, so "x;3;n" gives id x, count 3, JustNotify true. A non-numeric count makes
    /// int.Parse throw.
    /// </summary>
    public static AwardMeta FromString(string str)
    {
        if (string.IsNullOrEmpty(str) || !str.Contains(";"))
            return null;

        string[] mas = str.Split(';');
        return new AwardMeta(mas[0], int.Parse(mas[1]), mas.Length > 2);
    }
}

/// <summary>
/// UnlockInfo stays null unless the XML gives this level a locks or unlock element.
/// </summary>
public class BonusLevelMeta
{
    public int ChapterId;
    public int LevelId;
    public int AfterLevelId;
    public LockMeta UnlockInfo;

    public BonusLevelMeta(int levelId, int chapterId, int afterLevelId)
    {
        LevelId = levelId;
        ChapterId = chapterId;
        AfterLevelId = afterLevelId;
    }
}

/// <summary>
/// Awards is keyed by the level_id attribute of each award element.
/// </summary>
public class GameMapMeta
{
    public List<MapSectorMeta> Sectors = new List<MapSectorMeta>();
    public List<BonusLevelMeta> BonusLevels = new List<BonusLevelMeta>();
    public Dictionary<int, LevelAwardMeta> Awards = new Dictionary<int, LevelAwardMeta>();
}

/// <summary>
/// The base Count is set to the one-star count; all three star counts are kept separately.
/// </summary>
public class LevelAwardMeta : AwardMeta
{
    public int Star1Count;
    public int Star2Count;
    public int Star3Count;

    public LevelAwardMeta(string id, int star1Count, int star2Count, int star3Count)
        : base(id, star1Count)
    {
        Star1Count = star1Count;
        Star2Count = star2Count;
        Star3Count = star3Count;
    }
}

/// <summary>
/// class for reading xml file
/// </summary>
public static class GameMapXmlParser
{
    /// <summary>
    /// filePath is a Resources path. If nothing loads there as a TextAsset, the as-cast leaves ta
    /// null and reading ta.text throws.
    /// </summary>
    public static GameMapMeta ReadMetaFile(string filePath)
    {
        var ta = UnityEngine.Resources.Load(filePath) as UnityEngine.TextAsset;
        return ReadMetaFile(new StringReader(ta.text));
    }

    public static GameMapMeta ReadMetaFile(TextReader stream)
    {
        var meta = new GameMapMeta();

        using (var xmlReader = XmlReader.Create(stream))
        {
            // Holds the section ("sectors" or "bonusLevels") that tells locks and unlock elements
            // whether to change the current sector or the current bonus level; it is cleared when
            // the section closes.
            string currentHeader = "";
            MapSectorMeta curretSector = null;
            BonusLevelMeta curretLevel = null;
            int levelId = -1;
            // Each item element replaces award, so the award stored at the closing award tag comes
            // from the last item read inside it.
            LevelAwardMeta award = null;

            while (xmlReader.Read())
            {
                if (xmlReader.IsStartElement())
                {
                    switch (xmlReader.Name)
                    {
                        case "sectors":
                        case "bonusLevels":
                        case "awards":
                            currentHeader = xmlReader.Name;
                            break;
                        case "sector":
                            // id, chapter and end_level must be present integers or int.Parse
                            // throws. A self-closing sector has no end element, so it is added
                            // here.
                            curretSector = new MapSectorMeta(int.Parse(xmlReader["id"]), int.Parse(xmlReader["chapter"]), int.Parse(xmlReader["end_level"]));
                            if (xmlReader.IsEmptyElement)
                                meta.Sectors.Add(curretSector);
                            break;
                        case "level":
                            // A self-closing level is added at once for the same reason; otherwise
                            // it is added at its end tag, after any lock children are applied.
                            curretLevel = new BonusLevelMeta(int.Parse(xmlReader["id"]), int.Parse(xmlReader["chapter"]), int.Parse(xmlReader["afterLevel"]));
                            if (xmlReader.IsEmptyElement)
                                meta.BonusLevels.Add(curretLevel);
                            break;
                        case "award":
                            // Kept until the closing award tag, where it becomes the dictionary
                            // key.
                            levelId = int.Parse(xmlReader["level_id"]);
                            break;
                        case "item":
                            // The item id joins the type and id attributes, so type "x" with id
                            // "5" gives "x5"; each star count is read with 0 passed as the
                            // fallback.
                            award = new LevelAwardMeta(xmlReader["type"] + xmlReader["id"], XmlParserUtils.GetInt(xmlReader, "star_1_count", 0), 
                                XmlParserUtils.GetInt(xmlReader, "star_2_count", 0), XmlParserUtils.GetInt(xmlReader, "star_3_count", 0));
                            break; ;
                        // Creates the LockMeta on first use, so locks and unlock elements under
                        // one sector or level share one object whatever their order.
                        case "locks":
                            LockMeta lockMeta = null;
                            switch (currentHeader)
                            {
                                case "sectors":
                                    if (curretSector.EndSectorLockInfo == null)
                                    {
                                        curretSector.EndSectorLockInfo = new LockMeta();
                                    }

                                    lockMeta = curretSector.EndSectorLockInfo;
                                    break;
                                case "bonusLevels":
                                    if (curretLevel.UnlockInfo == null)
                                    {
                                        curretLevel.UnlockInfo = new LockMeta();
                                    }

                                    lockMeta = curretLevel.UnlockInfo;
                                    break;
                            }
                            // view_id is optional; without it ViewId keeps its earlier value, 0 by
                            // default.
                            if (xmlReader["view_id"] != null)
                            {
                                lockMeta.ViewId = int.Parse(xmlReader["view_id"]);
                            }

                            break;
                        case "unlock":
                            LockMeta lokMeta = null;
                            switch (currentHeader)
                            {
                                case "sectors":
                                    if (curretSector.EndSectorLockInfo == null)
                                    {
                                        curretSector.EndSectorLockInfo = new LockMeta();
                                    }

                                    lokMeta = curretSector.EndSectorLockInfo;
                                    break;
                                case "bonusLevels":
                                    if (curretLevel.UnlockInfo == null)
                                    {
                                        curretLevel.UnlockInfo = new LockMeta();
                                    }

                                    lokMeta = curretLevel.UnlockInfo;
                                    break;
                            }
                            // Only the types "stars" and "money" are read, both from count; other
                            // types change nothing.
                            switch (xmlReader["type"])
                            {
                                case "stars":
                                    lokMeta.StarsAmount = int.Parse(xmlReader["count"]);
                                    break;
                                case "money":
                                    lokMeta.UnlockCost = int.Parse(xmlReader["count"]);
                                    break;
                            }
                            break;
                    }
                }
                else
                {
                    // End elements commit the object being built; self-closing sector and level
                    // elements have no end element and are committed where they start.
                    switch (xmlReader.Name)
                    {
                        case "sectors":
                        case "bonusLevels":
                        case "awards":
                            currentHeader = "";
                            break;
                        case "sector":
                            // Adds the sector built at its start tag, together with any lock data
                            // its children added.
                            meta.Sectors.Add(curretSector);
                            break;
                        case "level":
                            meta.BonusLevels.Add(curretLevel);
                            break;
                        case "award":
                            // Dictionary.Add throws on a repeated level_id. The reset values mark
                            // that no award is open.
                            meta.Awards.Add(levelId, award);
                            levelId = -1;
                            award = null;
                            break;
                    }
                }
            }
            xmlReader.Close();
        }

        return meta;
    }
}

/// <summary>
/// All fields are ints that stay 0 when the XML leaves them out.
/// </summary>
public class LockMeta
{
    public int StarsAmount;
    public int UnlockCost;
    public int ViewId;
}

public class MapSectorMeta
{
    public int Id;
    public int ChapterId;
    /// <summary>
    /// Filled from the end_level attribute.
    /// </summary>
    public int LastLevelIndex;
    public LockMeta EndSectorLockInfo;

    public MapSectorMeta() { }

    public MapSectorMeta(int id, int chapterId, int lastLevelIndex)
    {
        Id = id;
        ChapterId = chapterId;
        LastLevelIndex = lastLevelIndex;
    }
}
