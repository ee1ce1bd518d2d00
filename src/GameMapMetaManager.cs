/*
 * Loads the game map description from an XML resource on first use and answers queries about
 * chapters, sectors, bonus levels and the locks at sector ends. Level lookups take the first
 * sector whose LastLevelIndex reaches the level, so they assume sectors are listed in ascending
 * level order. Chapter ids are clamped to 1..ChaptersCount-1, and locks are keyed by the last
 * level of the sector they close.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMapMetaManager
{
    public const int MaxLevelInGroup = 20;
    private static GameMapMetaManager _instance;
    public int LastLevel { get; private set; } 
    public int ChaptersCount { get; private set; }
    private GameMapMeta _meta;
    /// <summary>
    /// Keyed by the sector's LastLevelIndex; Dictionary.Add throws if two sectors share that index.
    /// </summary>
    private readonly Dictionary<int,LockMeta> _lockMetas = new Dictionary<int, LockMeta>(); 
    public Dictionary<int, LockMeta> LockMetas
    {
        get { return _lockMetas; }
    }


    public List<BonusLevelMeta> BonusLevels
    {
        get { return _meta.BonusLevels; }
    }

    private GameMapMetaManager()
    {
        _meta = GameMapXmlParser.ReadMetaFile(@"Xml/GameMap");
        // For example, a last sector with ChapterId 5 gives 6, so usable chapters are 1..5.
        ChaptersCount = _meta.Sectors[_meta.Sectors.Count - 1].ChapterId + 1;
        // Must come after ChaptersCount is set, because GetLastLevelInChapter clamps with it.
        LastLevel = GetLastLevelInChapter(ChaptersCount - 1);

        Meta.Sectors.ForEach(meta =>
        {
            if (meta.EndSectorLockInfo != null)
            {
                _lockMetas.Add(meta.LastLevelIndex, meta.EndSectorLockInfo);
            }
        });
    }

    public static GameMapMetaManager Instance
    {
        // The first access builds the instance and reads the XML.
        get { return _instance ?? (_instance = new GameMapMetaManager()); }
    }

    public GameMapMeta Meta
    {
        get { return _meta; }
    }

    public Dictionary<int, LockMeta> GetChapterLocks(int chapterId)
    {
        var result = new Dictionary<int, LockMeta>();
        Meta.Sectors.ForEach(meta =>
        {
            if (meta.ChapterId == chapterId
                && meta.EndSectorLockInfo != null)
            {
                result.Add(meta.LastLevelIndex, meta.EndSectorLockInfo);
            }
        });
        return result;
    }

    public LockMeta GetLockMeta(int levelId)
    {
        // Sector-end locks take priority; bonus level unlock info is only checked when no sector
        // ends at this level.
        var sector = Meta.Sectors.Find(info => info.LastLevelIndex == levelId);
        if (sector != null)
        {
            return sector.EndSectorLockInfo;
        }
        var bonus = Meta.BonusLevels.Find(meta => meta.LevelId == levelId);
        return bonus == null ? null : bonus.UnlockInfo;
    }

    public List<BonusLevelMeta>  GetChapterBonusLevels(int chapterId)
    {
        return Meta.BonusLevels.FindAll(meta => meta.ChapterId == chapterId);
    }

    public BonusLevelMeta GetBonusLevelMeta(int levelId)
    {
        return Meta.BonusLevels.Find(meta => meta.LevelId == levelId);
    }

    /// <summary>
    /// Нумерация с 1
    /// </summary>
    public int GetBonusLevelNumber(int bonusId)
    {
        for (int i = 0; i < Meta.BonusLevels.Count; i++)
        {
            if (Meta.BonusLevels[i].LevelId == bonusId)
            {
                return i + 1;
            }
        }
        return -1;
    }

    public bool LevelIsBonus(int levelId)
    {
        return GetBonusLevelMeta(levelId) != null;
    }

    public int GetFirstLevelInChapter(int chapterId)
    {
        // Chapter 1 and below start at level 1; later chapters start one past the previous
        // chapter's last sector, and FindLast yields null if that chapter has no sectors.
        if (chapterId > 1)
        {
            return Meta.Sectors.FindLast(meta => meta.ChapterId == (chapterId - 1)).LastLevelIndex + 1;
        }
        return 1;
    }

    public int GetLastLevelInChapter(int chapterId)
    {
        // For example, chapter 0 becomes 1, and chapter 9 with ChaptersCount 6 becomes 5.
        chapterId = Mathf.Max(1, Mathf.Min(chapterId, ChaptersCount - 1));
        return Meta.Sectors.FindLast(meta => meta.ChapterId == (chapterId)).LastLevelIndex;
    }

    public int GetChapterForLevel(int levelId)
    {
        var sector = Meta.Sectors.Find(meta => levelId <= meta.LastLevelIndex);
        var result = sector != null ? sector.ChapterId : -1;
        // Levels beyond the final sector fall back to the bonus list, and a -1 that is still
        // unresolved is clamped to chapter 1.
        if (result == -1)
        {
            var bonus = Meta.BonusLevels.Find(meta => levelId == meta.LevelId);
            result = bonus != null ? bonus.ChapterId : -1;
        }
        return Mathf.Clamp(result, 1, ChaptersCount - 1);
    }

    public int LevelsCountInCnapter(int chapterId)
    {
        return GetLastLevelInChapter(chapterId) - GetFirstLevelInChapter(chapterId) + 1;
    }

    public int GroupsCountInCnapter(int chapterId)
    {
        // Locks occupy slots in groups, so 45 levels and 2 locks give 47 / 20 = 2.35, rounded up
        // to 3 groups.
        return (int)Mathf.Ceil((LevelsCountInCnapter(chapterId) + GetChapterLocks(chapterId).Count) / (float)MaxLevelInGroup);
    }


    public int GetSectorForLevel(int levelId)
    {
        int result = -1;
        for (int i = 0; i < Meta.Sectors.Count; i++)
        {
            var sectorMeta = Meta.Sectors[i];
            // Returns the first sector that reaches the level, or -1 when the level lies past
            // every sector.
            if (sectorMeta.LastLevelIndex >= levelId)
            {
                result = sectorMeta.Id;
                break;
            }
        }
        return result;
    }

  

}
