
/// <summary>
/// Holds the field after the game ends, until a continue booster grants extra time or moves.
/// Entering the state queues the end-game command and starts listening for booster events. A Time
/// booster applies only on time-limited levels and a Moves booster only on the others. A successful
/// booster sets a flag that makes the next ProcessState switch to waiting for player action.
/// </summary>
public class GameEndedCandyFieldState : BaseCandyFieldState
{
    private bool _bonusResourceAdded;

    public GameEndedCandyFieldState(ICandyField field, ILevelProvider levelProvider) : base(field, levelProvider)
    {
        // This runs on construction, so the end-game command is queued once per entry into this
        // state, carrying the score at that moment.
        CommandsQueue.Instance.Push(new EndGameCommand(_levelProvider.LevelStats, _levelProvider.ActionsHub.Score));
        EventsBus.AddEventListener(typeof(ApplyBoosterEvent), OnApplyBoosterEvent);
    }

    public override void OnDestroy()
    {
        // Unsubscribing here stops a destroyed state from still granting boosters.
        EventsBus.RemoveEventListener(OnApplyBoosterEvent);
        base.OnDestroy();
    }

    public override ICandyFieldState ProcessState()
    {
        if (_bonusResourceAdded)
        {
            return new WaitingActionCandyFieldState(_field, _levelProvider);
        }

        return this;
    }

    private void OnApplyBoosterEvent(IEvent @event)
    {
        ApplyBoosterEvent applyBoosterEvent = @event as ApplyBoosterEvent;

        // Other booster kinds fall to the default case and never invoke the callback.
        switch (applyBoosterEvent.Booster)
        {
            case Boosters.Time:
                if (AppModel.LevelModel.Metadata.IsTimeLimitedLevel)
                {
                    int timeBonusCount = applyBoosterEvent.IsFreeFromAd ? GameplaySettingsProvider.Instnace.BonusResourcesValues.ADSContinueGameBonusTime :
                                                                          GameplaySettingsProvider.Instnace.BonusResourcesValues.ContinueGameBonusTime;
                    // Controller and view time both get the same bonus, so neither falls behind
                    // the other.
                    AppModel.LevelModel.ControllerTimeLeft += timeBonusCount;
                    AppModel.LevelModel.ViewTimeLeft += timeBonusCount;                    

                    OnLastChanceActivated();
                }

                // The callback reports whether the booster applied, which for time is exactly when
                // the level is time-limited.
                applyBoosterEvent.Callback?.Invoke(AppModel.LevelModel.Metadata.IsTimeLimitedLevel);
                break;
            case Boosters.Moves:
                if (!AppModel.LevelModel.Metadata.IsTimeLimitedLevel)
                {
                    _levelProvider.LevelStats.TotalMoves += applyBoosterEvent.IsFreeFromAd ? GameplaySettingsProvider.Instnace.BonusResourcesValues.ADSContinueGameBonusMoves :
                                                                                             GameplaySettingsProvider.Instnace.BonusResourcesValues.ContinueGameBonusMoves;
                    // The event carries LeftMoves after TotalMoves has grown.
                    EventsBus.Publish(new PlayerMovesCountChangedEvent(_levelProvider.LevelStats.LeftMoves));

                    OnLastChanceActivated();
                }

                applyBoosterEvent.Callback?.Invoke(!AppModel.LevelModel.Metadata.IsTimeLimitedLevel);
                break;
            default:
                break;
        }
    }

    private void OnLastChanceActivated()
    {
        _bonusResourceAdded = true;
        // Setting the status back to Playing, together with the flag, lets the level continue; each
        // use also raises the usage counter.
        _levelProvider.LevelStats.GameStatus = GameState.Playing;
        _levelProvider.LevelStats.LastChanceUsed = true;
        _levelProvider.LevelStats.LastChanceUsedTimes++;
    }
}
