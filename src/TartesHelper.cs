/*
 * Maps board pieces to target types: one method maps a candy color, the other a special candy view
 * by its runtime type. Unlisted colors fall through to orange, while a view of no listed kind
 * yields null.
 */
using UnityEngine;

public static class TartesHelper
{
    public static TargetType TargetTypeFromColor(CandyColors color)
    {
        switch (color)
        {
            case CandyColors.Red: return TargetType.RedCandy;
            case CandyColors.Green: return TargetType.GreenCandy;
            case CandyColors.Blue: return TargetType.BlueCandy;
            case CandyColors.Yellow: return TargetType.YellowCandy;
            // Violet maps to the purple target.
            case CandyColors.Violet: return TargetType.PurpleCandy;
            default: return TargetType.OrangeCandy;
        }
    }

    public static TargetType? TargetTypeFromCandyType(ICandyView candy)
    {
        // Checks run in order and the first match wins, so a view deriving from two listed types
        // gets the earlier one.
        if (candy is TwistCandyView)
        {
            return TargetType.Twist;
        }
        if (candy is CrossCandyView)
        {
            // Cross candies count as the bear target.
            return TargetType.Bear;
        }
        if (candy is BombCandyView)
        {
            return TargetType.Bomb;
        }
        if (candy is BeeCandyView)
        {
            return TargetType.Bee;
        }
        if (candy is ClamberCandyView)
        {
            return TargetType.Clamber;
        }
        // Both uncolored view kinds map to one target type.
        if (candy is UncoloredCandyView || candy is UncoloredCandyUpgradedView)
        {
            return TargetType.Uncolored;
        }
        if (candy is BowCandyView)
        {
            return TargetType.Bow;
        }
        if (candy is JockerCandyView)
        {
            return TargetType.Jocker;
        }
        return null;
    }
}
