/// <summary>
/// The constructor has the game state controller process the game state first. ProcessState then
/// moves to the game-ending state if play has stopped, or to waiting for input if a combination
/// exists. Otherwise it tries a mixing with MixingsLimit and, when a command results, queues it and
/// waits. If no mixing is possible, the level is lost and play ends.
/// </summary>
public class CheckStatusFieldState : BaseCandyFieldState
{
    public const int MixingsLimit = 100;

    public CheckStatusFieldState(ICandyField field, ILevelProvider levelProvider) : base(field, levelProvider)
    {
        levelProvider.GameStateController.ProcessGameState();
    }

    public override ICandyFieldState ProcessState()
    {
        if (_levelProvider.LevelStats.GameStatus != GameState.Playing)
        {
            return new GameEndingCandyFieldState(_field, _levelProvider);
        }

        if (CandyFieldCombinations.CheckCobinationsExists(_field))
        {
            return new WaitingActionCandyFieldState(_field, _levelProvider);
        }

        if (CandyFieldCombinations.CanMixWithCombinations(_field))
        {
            var mixingCommand = CandyFieldMixing.MixingWithStatusCheck(_field, false, MixingsLimit);
            if (mixingCommand != null)
            {
                CommandsQueue.Instance.Push(mixingCommand);

                return new WaitingActionCandyFieldState(_field, _levelProvider);
            }
        }

        Loose();

        return new GameEndedCandyFieldState(_field, _levelProvider);
    }
}
