/*
 * Booster that turns an ordinary candy into a special candy of the same color: a cross with 25%
 * chance, otherwise a twist with random orientation. Locked cells and non-ordinary candies make it
 * return false without changes.
 */
using UnityEngine;

public class ChangeCandyBooster
{
    public const float ChanceCandyBoosterSpawnCrossCandyChance = 0.25f;

    public static bool Apply(ICandyField field, Index2D targetIndex)
    {
        var cell = field.Cells.GetItem(targetIndex);
        if (cell.IsLockedForActions)
            return false;

        var candy = field.Candies.GetItem(targetIndex) as OrdynaryCandy;
        if (candy == null)
            return false;

        // The replaced candy carried a time bonus, so the scene's bonus count drops by one.
        if (candy.WithBonusTime)
            AppModel.LevelModel.TimeBonusesCountAtScene--;

        ICandy result, special = Random.value >= ChanceCandyBoosterSpawnCrossCandyChance
            ? result = new TwistCandy(candy.Color, Random.value >= 0.5f ? Disposition.Horisontal : Disposition.Vertical)
            : result = new CrossCandy(candy.Color);
        field.Candies.SetItem(targetIndex, special);
        CommandsQueue.Instance.Push(new ChangeCandyBoosterCommand(targetIndex, special));
        return true;
    }
}
