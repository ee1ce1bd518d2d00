/*
 * Handles player input while the field is idle: swaps, taps on special candies, boosters and
 * requests for available combinations arrive as EventsBus events, subscribed in the constructor
 * and removed in OnDestroy. Handlers change the field at once, queue view commands on
 * CommandsQueue and leave their outcome in _nextState, _findedMatches or the field's activated
 * candies. ProcessState reads those on each call to pick the next state, returning this one while
 * nothing has happened.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaitingActionCandyFieldState : BaseMovingCandyFieldState
{
    public const int MaxNotMatchedCandies = 2;

    /// <summary>
    /// Set by an accepted swap and handed to MatchingCandyFieldState by ProcessState; reset to null
    /// when a swap finds nothing.
    /// </summary>
    private List<ICombinationInfo> _findedMatches;

    /// <summary>
    /// Kept after OnCheckCombinations, which invokes it immediately, so OnDestroy can invoke it
    /// once more.
    /// </summary>
    System.Action<List<KeyValuePair<Index2D, Index2D>>> _checkCombinationsCallback;

    private ICandyFieldState _nextState;

    public WaitingActionCandyFieldState(ICandyField field, ILevelProvider levelProvider) : base(field, levelProvider)
    {
        levelProvider.ActionsHub.ResetScoreMultiplier();
        EventsBus.AddEventListener(typeof(MoveActionEvent), OnUserMoveActionEvent);
        EventsBus.AddEventListener(typeof(ActivateActionEvent), OnUserActivateActionEvent);
        EventsBus.AddEventListener(typeof(CheckCombinationsEvent), OnCheckCombinations);
        EventsBus.AddEventListener(typeof(ApplyBoosterEvent), OnApplyBoosterEvent);
        CommandsQueue.Instance.Push(new StartNextTutorCommand());
    }

    public override void OnDestroy()
    {
        EventsBus.RemoveEventListener(OnUserMoveActionEvent);
        EventsBus.RemoveEventListener(OnUserActivateActionEvent);
        EventsBus.RemoveEventListener(OnCheckCombinations);
        EventsBus.RemoveEventListener(OnApplyBoosterEvent);
        // The stored callback is never cleared, so once OnCheckCombinations has run, destroying
        // the state always sends it null.
        if (_checkCombinationsCallback != null)
            _checkCombinationsCallback(null);
        base.OnDestroy();
    }

    public void OnUserActivateActionEvent(IEvent @event)
    {
        var activateEvent = @event as ActivateActionEvent;
        DebugUtils.Log("OnUserActivateActionEvent " + activateEvent.ActivateCandyIndex, DebugLevel.Debug);
        // GameStateController hears of the action before the activation is tried, so it is told
        // even when the tap is refused.
        _levelProvider.GameStateController.OnUserAction();
        if (ProcessCandyActivation(activateEvent.ActivateCandyIndex))
        {
            if (activateEvent.ResultCallback != null)
                activateEvent.ResultCallback(true);
            _levelProvider.LevelStats.SpawnPopcornAwailable = true;
        }
        else
        {
            if (activateEvent.ResultCallback != null)
                activateEvent.ResultCallback(false);
        }
    }

    public void OnUserMoveActionEvent(IEvent @event)
    {
        var moveEvent = @event as MoveActionEvent;
        DebugUtils.Log("OnUserMoveActionEvent " + moveEvent.MovedCandyIndex + " dir = " + moveEvent.Direction, DebugLevel.Debug);
        _levelProvider.GameStateController.OnUserAction();

        if (ProcessCandiesMatching(moveEvent.MovedCandyIndex, Index2DUtility.GetIndexFromDirection(moveEvent.MovedCandyIndex, moveEvent.Direction)))
        {
            // Only an accepted swap uses up a move; moves-left is published only when the level is
            // not time-limited.
            _levelProvider.LevelStats.CandyMoves++;
            if (!AppModel.LevelModel.Metadata.IsTimeLimitedLevel)
                EventsBus.Publish(new PlayerMovesCountChangedEvent(_levelProvider.LevelStats.LeftMoves));
            if (moveEvent.ResultCallback != null)
                moveEvent.ResultCallback(true);
            _levelProvider.LevelStats.SpawnPopcornAwailable = true;
        }
        else
        {
            if (moveEvent.ResultCallback != null)
                moveEvent.ResultCallback(false);
        }
    }

    void OnCheckCombinations(IEvent @event)
    {
        _checkCombinationsCallback = (@event as CheckCombinationsEvent).Callback;
        _checkCombinationsCallback(CandyFieldCombinations.GetAllAvailableCombinations(_field));
    }

    void OnApplyBoosterEvent(IEvent @event)
    {
        var applyBoosterEvent = @event as ApplyBoosterEvent;
        bool boosterResult;
        // Each branch reports through the optional Callback. Mixer and Manipulator read
        // TargetIndex.Value and so need a target; Manipulator and Hive may set _nextState through
        // the ref argument.
        switch (applyBoosterEvent.Booster)
        {
            case Boosters.Mixer:
                boosterResult = ChangeCandyBooster.Apply(_field, applyBoosterEvent.TargetIndex.Value);
                if (applyBoosterEvent.Callback != null)
                    applyBoosterEvent.Callback(boosterResult);
                break;
            case Boosters.Manipulator:
                boosterResult = RemoveCandyBooster.Apply(_field, applyBoosterEvent.TargetIndex.Value, this, _levelProvider, ref _nextState);
                if (applyBoosterEvent.Callback != null)
                    applyBoosterEvent.Callback(boosterResult);
                break;

            // Retake always moves on to CheckStatusFieldState and reports success only if mixing
            // produced a command.
            case Boosters.Retake:
                var mixCommand = CandyFieldMixing.MixingWithStatusCheck(_field, true);
                if (mixCommand != null)
                    CommandsQueue.Instance.Push(mixCommand);
                _nextState = new CheckStatusFieldState(_field, _levelProvider);
                if (applyBoosterEvent.Callback != null)
                    applyBoosterEvent.Callback(mixCommand != null);
                break;
            case Boosters.Hive:
                HiveBooster.Apply(_field, this, _levelProvider, ref _nextState);
                if (applyBoosterEvent.Callback != null)
                    applyBoosterEvent.Callback(true);
                break;
            // Bonus moves apply only to levels that are not time-limited and the callback reports
            // false otherwise; the Time case mirrors this, adding bonus time to both controller
            // and view timers only on time-limited levels.
            case Boosters.Moves:
                if (!AppModel.LevelModel.Metadata.IsTimeLimitedLevel)
                {
                    _levelProvider.LevelStats.TotalMoves += GameplaySettingsProvider.Instnace.BonusResourcesValues.ContinueGameBonusMoves;
                    EventsBus.Publish(new PlayerMovesCountChangedEvent(_levelProvider.LevelStats.LeftMoves));
                }
                if (applyBoosterEvent.Callback != null)
                    applyBoosterEvent.Callback(!AppModel.LevelModel.Metadata.IsTimeLimitedLevel);
                break;
            case Boosters.Time:
                if (AppModel.LevelModel.Metadata.IsTimeLimitedLevel)
                {
                    AppModel.LevelModel.ControllerTimeLeft += GameplaySettingsProvider.Instnace.BonusResourcesValues.ContinueGameBonusTime;
                    AppModel.LevelModel.ViewTimeLeft += GameplaySettingsProvider.Instnace.BonusResourcesValues.ContinueGameBonusTime;
                }
                if (applyBoosterEvent.Callback != null)
                    applyBoosterEvent.Callback(AppModel.LevelModel.Metadata.IsTimeLimitedLevel);
                break;
        }
    }

    /// <summary>
    /// Priority: a state chosen by a handler, then activated special candies, then swap matches;
    /// the game status is checked only when none applies, so pending matches still play out before
    /// GameEndingCandyFieldState.
    /// </summary>
    public override ICandyFieldState ProcessState()
    {
        if (_nextState != null)
            return _nextState;
        if (_field.ActivatedSpecialCandies.Count > 0)
            return new SpecialCandiesActivationState(_field, _levelProvider);
		if(_findedMatches != null && _findedMatches.Count > 0)
            return new MatchingCandyFieldState(_field, _levelProvider, _findedMatches);
		else
		{
            if (_levelProvider.LevelStats.GameStatus != GameState.Playing)//Если игра завершилась во время ожидания действия пользователя
                return new GameEndingCandyFieldState(_field, _levelProvider);
		}
        return this;
    }

    /// <summary>
    /// A tap succeeds only on a candy CandyCanBeActivated accepts; it is then marked activated, its
    /// activation is queued for the view and _nextState becomes SpecialCandiesActivationState.
    /// </summary>
    bool ProcessCandyActivation(Index2D index)
    {
        if (!CandyCanBeActivated(index))
            return false;
        _field.ActivateCandyAtIndex(index);
        CommandsQueue.Instance.Push(new ActivateSpecialCandiesCommand(new List<Index2D> { index } ));
        _nextState = new SpecialCandiesActivationState(_field, _levelProvider);
        return true;
    }

    /// <summary>
    /// Проводит Update результат свапа, осуществляет поиск прямоугольника матча, вызванного свапом
    /// </summary>
    /// <returns><c>true</c>, if candies matching was processed, <c>false</c> otherwise.</returns>
    /// <param name="first">First candy index.</param>
    /// <param name="second">Second candy index.</param>
    bool ProcessCandiesMatching(Index2D first, Index2D second)
    {
        // If either cell cannot be moved, nothing is queued and the swap is refused.
        if (!CandyCanBeMoved(first) || !CandyCanBeMoved(second))
            return false;

        var candy1 = _field.Candies.GetItem(first);
        var candy2 = _field.Candies.GetItem(second);
        // The swap is queued before its outcome is known. candy1 and candy2 were read before this
        // call, so the bee and jocker branches below take the special candy's index from the cell
        // opposite the one it was read from.
        CommandsQueue.Instance.Push(SwitchCandies(first, second));
        var firstIsBee = candy1 is BeeCandy;
        // Order of outcomes: a bee with another special candy, then a jocker with a matchable
        // partner, then any two special candies, and only then an ordinary match search; a jocker
        // with an unmatchable partner falls through to the later checks.
        if (candy1 is ISpecialCandy && candy2 is ISpecialCandy)
        {
            if (firstIsBee || candy2 is BeeCandy)
            {
                var beeIndex = firstIsBee ? second : first;
                var otherIndex = firstIsBee ? first : second;
                CombineBeeWithSpecialCandies(beeIndex, otherIndex);
                return true;
            }
        }

        var firstIsJocker = candy1 is JockerCandy;
        if (firstIsJocker || candy2 is JockerCandy)
        {
            if (candy1.IsMatchable && candy2.IsMatchable)
            {
                var jockerIndex = firstIsJocker ? second : first;
                var otherIndex = firstIsJocker ? first : second;
                ProcessJocker(jockerIndex, otherIndex);
                return true;
            }
        }

        if (candy1 is ISpecialCandy && candy2 is ISpecialCandy)
        {
            CombineSpecialCandies(first, second);
            return true;
        }
        _findedMatches = FindFieldMatches(first, second);
        // No match: a reverse swap is queued, passing false as the extra SwitchCandies argument,
        // and the move is refused.
        if (_findedMatches.Count <= 0)
        {
            CommandsQueue.Instance.Push(SwitchCandies(second, first, false));
            _findedMatches = null;
            return false;
        }
        // Fruit in the swapped cells is handled only for a swap that produced matches.
        ProcessFruitInCell(first);
        ProcessFruitInCell(second);
        return true;
    }

    /// <summary>
    /// Merges two special candies into one at second: stats and score use the originals, both are
    /// removed, and the aggregate is written to second and activated there. Score is queued only
    /// when positive, coloured by candy1 if it is coloured, else by candy2, else null.
    /// </summary>
    void CombineSpecialCandies(Index2D first, Index2D second)
    {
        var candy1 = _field.Candies.GetItem(first);
        var candy2 = _field.Candies.GetItem(second);
        var agregatedCandy = CandyAggregator.AggregateCandies(candy1, candy2);
        _levelProvider.LevelStats.OnCandiesCombined(candy1, candy2);
        var score = _levelProvider.ActionsHub.OnCandyRemoved(candy1) + _levelProvider.ActionsHub.OnCandyRemoved(candy2);
        RemoveCandy(first);
        RemoveCandy(second);
        _field.Candies.SetItem(second, agregatedCandy);
        UpdateCellsStateIndexes(second);
        CommandsQueue.Instance.Push(new AggregateCandiesCommand(first, second));
        if (score > 0)
        {
            var addScore = new AddScoreCommand();
            addScore.Append(second, score, 0, (candy1 as BaseColoredCandy)?.Color ?? (candy2 as BaseColoredCandy)?.Color);
            CommandsQueue.Instance.Push(addScore);
        }

        _field.ActivateCandyAtIndex(second);
        CommandsQueue.Instance.Push(new ActivateSpecialCandiesCommand(new List<Index2D> { second }));
    }

    /// <summary>
    /// The bee absorbs the other special candy, taking its type, index and, for a TwistCandy, its
    /// disposition, then is activated in its own cell. Unlike CombineSpecialCandies, the score
    /// command is queued even for zero, and the aggregate command before the other candy is
    /// removed.
    /// </summary>
    void CombineBeeWithSpecialCandies(Index2D beeIndex, Index2D otherIndex)
    {
        BeeCandy beeCandy = _field.Candies.GetItem(beeIndex) as BeeCandy;
        ICandy otherCandy = _field.Candies.GetItem(otherIndex);
        _levelProvider.LevelStats.OnCandiesCombined(beeCandy, otherCandy);

        beeCandy.CandyType = otherCandy.GetType();
        beeCandy.CombinedCandyIndex = otherIndex;
        if (otherCandy is TwistCandy)
            beeCandy.MatchedCandyDisposition = (otherCandy as TwistCandy).Disposition;

        var score = _levelProvider.ActionsHub.OnCandyRemoved(otherCandy);
        var addScore = new AddScoreCommand();
        addScore.Append(otherIndex, score, 0, (otherCandy as BaseColoredCandy)?.Color);
        CommandsQueue.Instance.Push(addScore);
        CommandsQueue.Instance.Push(new AggregateCandiesCommand(otherIndex, beeIndex));
        RemoveCandy(otherIndex);
        UpdateCellsStateIndexes(beeIndex);
        _field.ActivateCandyAtIndex(beeIndex);
        CommandsQueue.Instance.Push(new ActivateSpecialCandiesCommand(new List<Index2D> { beeIndex }));

    }

    /// <summary>
    /// The jocker takes a coloured partner's colour and a special partner's type and score, absorbs
    /// the partner and is activated; both cells go to SpawnFillerCellsInMathedCells before the
    /// activation command is queued.
    /// </summary>
    void ProcessJocker(Index2D jockerIndex, Index2D otherIndex)
    {
        JockerCandy jockerCandy = _field.Candies.GetItem(jockerIndex) as JockerCandy;
        ICandy otherCandy = _field.Candies.GetItem(otherIndex);
        _levelProvider.LevelStats.OnCandiesCombined(jockerCandy, otherCandy);
        if (otherCandy is BaseColoredCandy)
            jockerCandy.MatchColor = (otherCandy as BaseColoredCandy).Color;

        if (otherCandy is ISpecialCandy)
        {
            jockerCandy.CandyType = otherCandy.GetType();
            var score = _levelProvider.ActionsHub.OnCandyRemoved(otherCandy);
            var addScore = new AddScoreCommand();
            addScore.Append(otherIndex, score, 0, jockerCandy.MatchColor);
            CommandsQueue.Instance.Push(addScore);
        }

        CommandsQueue.Instance.Push(new AggregateCandiesCommand(otherIndex, jockerIndex));
        RemoveCandy(otherIndex);
        UpdateCellsStateIndexes(jockerIndex);
        _field.ActivateCandyAtIndex(jockerIndex);
        SpawnFillerCellsInMathedCells(new List<Index2D> { jockerIndex, otherIndex });
        CommandsQueue.Instance.Push(new ActivateSpecialCandiesCommand(new List<Index2D> { jockerIndex }));
    }

    List<ICombinationInfo> FindFieldMatches(Index2D first, Index2D second)
    {
        // The window reaches two cells past the swapped pair on each side, enough for any
        // three-long line through either cell, clamped to 0..9. Example: swapping (4,4) with (5,4)
        // gives x 2..7 and y 2..6, a 6 by 5 region for FindAllMatches.
        var startX = Mathf.Clamp(Mathf.Min(first.x, second.x) - 2, 0, 9);
        var startY = Mathf.Clamp(Mathf.Min(first.y, second.y) - 2, 0, 9);
        var endX = Mathf.Clamp(Mathf.Max(first.x, second.x) + 2, 0, 9);
        var endY = Mathf.Clamp(Mathf.Max(first.y, second.y) + 2, 0, 9);
        return MatchesFinder.FindAllMatches(_field, startX, startY, endX - startX + 1, endY - startY + 1);
    }
}
