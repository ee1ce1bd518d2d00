/*
 * Turns a level's metadata into its list of targets. Ingredient counts come first, then light-up
 * items mapped through the cell-id table, then order items mapped through the order-id table. A
 * score target from ScoreTargets[0] is added when nothing else applies, unless the caller disables
 * it. Both tables are built once in the static constructor before first use.
 */
using System.Collections.Generic;

public static class TargetTypesHelper
{
    public static readonly Dictionary<int, TargetType> TargetTypesByCellsBinary;
    public static readonly Dictionary<int, TargetType> TargetTypesByOrderBinary;

    public static List<Target> GetTargets(LevelMetadata meta, bool addScoreTargetIfEmpty = true, bool correctFillers = true)
    {
        List<Target> result = new List<Target>();
        
        if (meta.BlackberryCount > 0)
        {
            result.Add(new Target(TargetType.Blackberry, meta.BlackberryCount));
        }

        if (meta.WatermelonsCount > 0)
        {
            result.Add(new Target(TargetType.Watermelon, meta.WatermelonsCount));
        }

        if (meta.LightUpItems != null)
        {
            System.Array.ForEach(meta.LightUpItems, lightUpMeta =>
            {
                // The indexer lookup throws KeyNotFoundException for an id missing from the table,
                // and the order lookup below behaves the same way.
                var targetType = TargetTypesByCellsBinary[lightUpMeta.Id];
                int targetValue = lightUpMeta.Quantity;
                // Filler targets are reduced by the matching filler cells already on the field.
                // For example, a quantity of 20 with 6 FILLER cells present gives a target of 14.
                // Pass false to keep the raw quantity.
                if (correctFillers)
                {
                    if (targetType == TargetType.Filler)
                    {
                        targetValue -= GetCellsCountOnField(meta, CellTypesBinary.FILLER);
                    }
                    else if (targetType == TargetType.Filler2)
                    {
                        targetValue -= GetCellsCountOnField(meta, CellTypesBinary.FILLER_2);
                    }
                    else if (targetType == TargetType.Filler3)
                    {
                        targetValue -= GetCellsCountOnField(meta, CellTypesBinary.FILLER_3);
                    }
                }
                
                result.Add(new Target(targetType, targetValue));
            });
        }

        if (meta.ItemsToOrder != null)
        {
            System.Array.ForEach(meta.ItemsToOrder, orderMeta => result.Add(new Target(TargetTypesByOrderBinary[orderMeta.Id], orderMeta.Quantity)));
        }
        
        // The score fallback needs at least one ScoreTargets entry.
        if (result.Count <= 0 && addScoreTargetIfEmpty)
        {
            result.Add(new Target(TargetType.Score, meta.ScoreTargets[0]));
        }

        return result;
    }

    /// <summary>
    /// Counts cells across the whole map for which CellIs reports the given bit.
    /// </summary>
    public static int GetCellsCountOnField(LevelMetadata meta, int cellBit)
    {
        int count = 0;
        for (int i = 0; i < meta.CellsMap.Length; i++)
        {
            foreach (var cell in meta.CellsMap[i])
            {
                if (cell.CellIs(cellBit))
                {
                    count++;
                }
            }
        }

        return count;
    }
    
    /// <summary>
    /// Runs once before the class is first used, so both read-only tables are filled before
    /// GetTargets reads them.
    /// </summary>
    static TargetTypesHelper()
    {
        TargetTypesByCellsBinary = new Dictionary<int, TargetType>
        {
            { CellTypesBinary.JELLY1, TargetType.Jelly },
            { CellTypesBinary.JELLY2, TargetType.JellyStars },
            { CellTypesBinary.LOCK, TargetType.Locks },
            { CellTypesBinary.CREAM, TargetType.Ice },
            { CellTypesBinary.GUM4, TargetType.Gum },
            { CellTypesBinary.POPCORN, TargetType.Popcorn },
            { CellTypesBinary.FILLER, TargetType.Filler },
            { CellTypesBinary.FILLER_2, TargetType.Filler2 },
            { CellTypesBinary.FILLER_3, TargetType.Filler3 },
        };

        // Raw numeric ids 10 to 15 and 17 to 20 sit alongside the named constants in this table.
        TargetTypesByOrderBinary = new Dictionary<int, TargetType>
        {
            { OrderTypesBinary.COLOR_RED, TargetType.RedCandy },
            { OrderTypesBinary.COLOR_BLUE, TargetType.BlueCandy },
            { OrderTypesBinary.COLOR_GREEN, TargetType.GreenCandy },
            { OrderTypesBinary.COLOR_PURPLE, TargetType.PurpleCandy },
            { OrderTypesBinary.COLOR_YELLOW, TargetType.YellowCandy },
            { OrderTypesBinary.COLOR_ORANGE, TargetType.OrangeCandy },
            { OrderTypesBinary.TWIST, TargetType.Twist },
            { OrderTypesBinary.BEAR, TargetType.Bear },
            { OrderTypesBinary.JOKER, TargetType.Jocker },
            { OrderTypesBinary.BEE, TargetType.Bee },
            { OrderTypesBinary.BOW, TargetType.Bow },
            { OrderTypesBinary.BOMB, TargetType.Bomb },
            { OrderTypesBinary.CLAMBER, TargetType.Clamber},
            { OrderTypesBinary.UNCOLORED, TargetType.Uncolored},
            { 10, TargetType.TwistTwist}, 
            { 11, TargetType.TwistBear},
            { 12, TargetType.TwistJocker},
            { 13, TargetType.BearBear},
            { 14, TargetType.BearJocker},
            { 15, TargetType.JockerJocker},
            { 17, TargetType.BeeBee},
            { 18, TargetType.BeeTwist},
            { 19, TargetType.BeeCross},
            { 20, TargetType.BeeJocker},
        };
    }
}
