/*
 * Picks the state controller for the current level's GameMode, so each mode applies its own
 * targets and win rules.
 */
using UnityEngine;

public static class GameStateControllerFactory
{
    public static IGameStateController GetActualStateConroller(ILevelProvider levelProvider)
    {
        switch (AppModel.LevelModel.Metadata.GameMode)
        {
            case GameMode.Classic:
                return new GetTargetScoreGameStateController(levelProvider);
            case GameMode.DropDown:
                return new CollectFruitsGameStateController(levelProvider);
            case GameMode.LightUp:
                return new ClearCellsGameStateController(levelProvider);
            case GameMode.Order:
                return new OrderCombinationsGameStateController(levelProvider);
            case GameMode.Universal:
                return new UniversalGameStateController(levelProvider);
        }

        // Any other mode gets the base controller, whose ProcessGameState can only set a loss.
        return new BaseGameStateController(levelProvider);
    }
}
