/*
 * Describes one level: cell and slot grids, colours, score targets, ingredient counts, portals,
 * light-up and order goals, move or time limit, spawn limits and policy values. It also answers
 * questions about the board: which goals exist, where portals lead, whether slots hold an item
 * type, how many cells a row or column has, and how large the used part of the 9x9 field is. That
 * size is computed once and cached.
 */
using System;
using UnityEngine;

public struct LevelMetadata
{
    public string Id;
    
    public GameMode GameMode;

    public LevelDifficulty Difficulty;
    
    public int BuyResourceTimes;

    public CellMetadata[][] CellsMap;
    public int[] Colours;
    public int[] Slots;
    public SlotMetadata[][] SlotsMap;
    public int[] ScoreTargets;
    public int[] Ingredients;
    public PortalMetadata[] Portals;
    public ItemMetadata[] LightUpItems;
    public ItemMetadata[] ItemsToOrder;

    public int MoveLimit;
    public int TimeLimit;

    public SpawnElementsMode SpawnElementsMode;
    public bool UncoloredCandiesSpawn;
    public int BonusTimeCountLimit;
    public int BonusTimeMinimumCount;
    public int BonusTimeSpawnLimit;
    public int BowTimeCountLimit;
    public int BowTimeMinimumCount;
    public int BowTimeSpawnLimit;
    public int BombTimeCountLimit;
    public int BombTimeMinimumCount;
    public int BombTimer;
    public int BombTimeSpawnLimit;
    public int FillerWellCountLimit;
    public int FillerWellMinimumCount;
    public int FillerWellSpawnLimit;
    public int FillerWellSpawnLimitPerLevel;
    public int ClambersCountLimit;
    public int ClambersMinimumCount;
    public int ClambersSpawnLimit;
    public int ClambersMovesLoosing;
    public int IngredientSpawnDensity;
    public int IngredientMinimumCountOnScreen;
    public int NumIngredientsOnScreen;

    public string ForceLevelPolicy;
    public int HardPolicyLooses;
    public int NeytralPolicyLooses;
    public int EasyPolicyLooses;

    /// <summary>
    /// Null until GetActualFieldDimensions first runs. Because LevelMetadata is a struct, the
    /// cached value is kept only in the copy the call was made on.
    /// </summary>
    private Index2D? _actualFieldDimensions;

    /// <summary>
    /// A move limit of zero or below marks the level as timed.
    /// </summary>
    public bool IsTimeLimitedLevel => MoveLimit <= 0;

    /// <summary>
    /// Sums ingredient slots 0 and 1, so Ingredients must hold at least two entries.
    /// </summary>
    public int TotalIngredientsCount => Ingredients[0] + Ingredients[1];

    public int BlackberryCount => Ingredients[(int)IngredientColor.Black];

    public int WatermelonsCount => Ingredients[(int)IngredientColor.White];
	
    public bool HasPortals => Portals != null && Portals.Length > 0;

    public bool TimeBonusAvailable => IsTimeLimitedLevel && BonusTimeCountLimit > 0;
    
    /// <summary>
    /// Returns the exit of the first portal whose entry equals enterIndex. GetPortalEnter does the
    /// reverse lookup by exit.
    /// </summary>
    public Index2D GetPortalExit(Index2D enterIndex)
    {
        return Array.Find(Portals, metadata => metadata.Entry == enterIndex).Exit;
    }

    public Index2D GetPortalEnter(Index2D exitIndex)
    {
        return Array.Find(Portals, metadata => metadata.Exit == exitIndex).Entry;
    }
	
    public bool ClambersAvailable()
    {
        // True when clambers have a spawn limit above zero or any slot holds a clamber item.
        return ClambersSpawnLimit > 0 || SlotsContainsItems(SlotsItmes.Clamber);
    }

    public bool SlotsContainsItems(SlotsItmes slotType)
    {
        // No slot grid means no slot items. The rows themselves must be non-null.
        if (SlotsMap == null)
        {
            return false;
        }
        
        for (int i = 0; i < SlotsMap.Length; i++)
        {
            foreach(var slotMetadata in SlotsMap[i])
            {
                if (slotMetadata.ItemType == slotType)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public Index2D GetActualFieldDimensions()
    {
        if (_actualFieldDimensions == null)
        {
            _actualFieldDimensions = CalcActualFieldDimensions();
        }

        return _actualFieldDimensions.Value;
    }

    private Index2D CalcActualFieldDimensions()
    {
        const int defaultDimension = 4;
        const int fieldSize = 9;
        int minX = defaultDimension;
        int minY = defaultDimension;
        // Scans the top-left quarter and mirrors each index through both axes, so a cell present
        // in any of the four mirrored positions counts. minX and minY end as the smallest row and
        // column offsets with such a cell, and never exceed 4.
        for (int i = 0; i <= CellsMap.Length / 2; i++)
        {
            int reversedI = CellsMap.Length - i - 1;
            for (int j = 0; j <= CellsMap[i].Length / 2; j++)
            {
                int reversedJ = CellsMap[i].Length - j - 1;
                bool csijBool = CellsMap[i][j].IsCellExists;
                bool csrircrjB = CellsMap[reversedI][reversedJ].IsCellExists;
                bool csircrjB = CellsMap[i][reversedJ].IsCellExists;
                bool csrijB = CellsMap[reversedI][j].IsCellExists;
                bool fill = csijBool || csrircrjB || csircrjB || csrijB;

                if (fill)
                {
                    minX = Mathf.Min(minX, i);
                    minY = Mathf.Min(minY, j);
                }
            }
        }

        // Each margin is removed from both sides of the 9-wide field. For example, minX 1 and minY
        // 2 give (9 - 4, 9 - 2) = (5, 7). A map with no cells keeps both at 4 and gives (1, 1).
        return new Index2D(fieldSize - minY * 2, fieldSize - minX * 2);
    }

    /// <summary>
    /// Counts existing cells in row CellsMap[x], the first index. GetHorizontalLineSize counts
    /// across all rows at the fixed second index y.
    /// </summary>
    public int GetVerticalLineSize(int x)
    {
        int lineSize = 0;
        for (int j = 0; j < CellsMap[x].Length; j++)
        {
            if (CellsMap[x][j].IsCellExists)
            {
                lineSize++;
            }
        }

        return lineSize;
    }
    
    public int GetHorizontalLineSize(int y)
    {
        int lineSize = 0;
        for (int i = 0; i < CellsMap.Length; i++)
        {
            if (CellsMap[i][y].IsCellExists)
            {
                lineSize++;
            }
        }

        return lineSize;
    }
    
    public int GetFieldLineSize(Index2D index, Disposition disposition)
    {
        switch (disposition)
        {
            case Disposition.Vertical:
                return GetVerticalLineSize(index.x);
            case Disposition.Horisontal:
                return GetHorizontalLineSize(index.y);
        }

        return 0;
    }

    public bool HasLightUpTargets => LightUpItems != null && LightUpItems.Length > 0;

    public bool HasDropDownTargets => WatermelonsCount > 0 || BlackberryCount > 0;

    public bool HasOrderTargets => ItemsToOrder != null && ItemsToOrder.Length > 0;
}
