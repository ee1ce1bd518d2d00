/*
 * Builds cell-clearing targets from the level's LightUpItems, one per recognised id, and reports a
 * win once every check passes. Each check compares a LevelStats or LevelModel counter with the
 * quantity captured for that item.
 */
using System;

public class ClearCellsGameStateController : BaseGameStateController
{
    public ClearCellsGameStateController(ILevelProvider levelProvider) : base(levelProvider)
    {
        // Ids that are not in the switch add no target.
        Array.ForEach(AppModel.LevelModel.Metadata.LightUpItems, metadata =>
        {
            int quantity = metadata.Quantity;

            switch (metadata.Id)
            {
                case 2:
                    AddTarget(TargetType.Jelly, quantity, () => _levelProvider.LevelStats.ClearedJelly >= quantity);
                    break;
                case 3:
                    AddTarget(TargetType.JellyStars, quantity, () => _levelProvider.LevelStats.ClearedJellyStars >= quantity);
                    break;
                case 5:
                    AddTarget(TargetType.Ice, quantity, () => _levelProvider.LevelStats.ClearedIce >= quantity);
                    break;
                case 7:
                    AddTarget(TargetType.Locks, quantity, () => _levelProvider.LevelStats.ClearedLocks >= quantity);
                    break;
                case 13:
                    // The popcorn check ignores quantity and passes once no popcorn is left on the
                    // field.
                    AddTarget(TargetType.Popcorn, quantity, () => AppModel.LevelModel.PopcornsOnFieldCount <= 0);
                    break;
                case 15:
                    AddTarget(TargetType.Gum, quantity, () => _levelProvider.LevelStats.ClearedGums >= quantity);
                    break;
                case 21:
                    // This check compares the number of fillers now on the field with quantity,
                    // not a count of cleared fillers.
                    AddTarget(TargetType.Filler, quantity, () => AppModel.LevelModel.FillersOnFieldCount >= quantity);
                    break;
            }
        });

        FinishTargetsInit();
    }

    public override GameState ProcessGameState()
    {
        if (_levelProvider.LevelStats.GameStatus != GameState.Playing)
        {
            return _levelProvider.LevelStats.GameStatus;
        }

        // Setting Win first means that when the last target is met on the move that uses up the
        // limit, the base loss check sees a status other than Playing and the win stands.
        if (IsAllTargetsDone())
        {
            SetGameStateTo(GameState.Win);
        }

        return base.ProcessGameState();
    }
}
