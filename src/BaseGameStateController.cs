/*
 * Tracks one level's targets and its win or loss, with a subclass per game mode adding the mode's
 * targets. The constructor sets the move or time limit, a Time or Turn target and a score check.
 * Subclasses then call AddTarget for each target and call FinishTargetsInit once. Each frame,
 * ProcessTime counts down time levels, and ProcessGameState checks for a win in the subclass
 * before this class checks for a loss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseGameStateController : IGameStateController
{
    /// <summary>
    /// Every entry here must pass before IsAllTargetsDone returns true, even entries with no
    /// matching Target in _targets.
    /// </summary>
    protected Dictionary<TargetType, System.Func<bool>> _checkTargetDoneMethods = new Dictionary<TargetType, System.Func<bool>>();
    protected Dictionary<TargetType, System.Func<float>> _getTargetDonePercentMethods = new Dictionary<TargetType, System.Func<float>>();

    private const float BonusInvisibleTime = 1f;

    protected readonly ILevelProvider _levelProvider;

    protected List<Target> _targets;

    private bool _isStarted;
    private bool _isPaused;

    /// <summary>
    /// Frame time is divided by this value, so any bonus above zero slows the timer.
    /// </summary>
    private float _timeFactor = 1;

    protected void SetGameStateTo(GameState state)
    {
        _levelProvider.LevelStats.GameStatus = state;
        // GameIsEnding is true only after a win; any other state clears it.
        AppModel.LevelModel.GameIsEnding = state == GameState.Win;

        if (state == GameState.Win)
        {
            CandyColorHelper.SetupUsedColors(CandyColorsValues.All);
            CandyColorHelper.SetupRandomGenerationPolicy(new VeryHardColorGenerationPolicy());
        }
    }

    public List<Target> LevelTargets
    {
        get { return _targets; }
    }

    protected void AddTarget(TargetType type, int targetAmount, Func<bool> checkDoneFunc, Func<float> getDonePercentFunc = null)
    {
        _targets.Add(new Target(type, targetAmount));
        // Dictionary.Add throws on a type that is already registered, and by then the Target has
        // already been appended to _targets.
        _checkTargetDoneMethods.Add(type, checkDoneFunc);

        if (getDonePercentFunc != null)
        {
            _getTargetDonePercentMethods.Add(type, getDonePercentFunc);
        }
    }

    protected void FinishTargetsInit()
    {
        // Sorts by TargetType value, so the published order does not depend on the order of the
        // AddTarget calls; call it after the last AddTarget.
        _targets.Sort(delegate (Target target1, Target target2) { return target1.Type.CompareTo(target2.Type); });
        EventsBus.Publish(new InitTargetsEvent(_targets));
    }

    public BaseGameStateController(ILevelProvider levelProvider)
    {
        _levelProvider = levelProvider;

        AppModel.LevelModel.StartLevelTime = Time.time;
        // A limit of zero or less is stored as -1.
        AppModel.LevelModel.TimeLeft = AppModel.LevelModel.Metadata.TimeLimit > 0 ? AppModel.LevelModel.Metadata.TimeLimit : -1;
        levelProvider.LevelStats.TotalMoves = AppModel.LevelModel.Metadata.MoveLimit > 0 ? AppModel.LevelModel.Metadata.MoveLimit : -1;

        // Time and Turn get no done test, so IsTargetDone reports them as done.
        _targets = new List<Target>()
        {
            IsTimeLevel ? new Target(TargetType.Time, AppModel.LevelModel.Metadata.TimeLimit) : new Target(TargetType.Turn, levelProvider.LevelStats.TotalMoves)
        };

        // Every mode gets this check from the first score target, so every win also needs that
        // score.
        int targetScoreValue = AppModel.LevelModel.Metadata.ScoreTargets[0];
        _checkTargetDoneMethods.Add(TargetType.Score, () => _levelProvider.ActionsHub.Score >= targetScoreValue);

        // Example: a bonus of 0.25 gives 1.25, so a 0.05 s frame takes 0.04 s off the timer.
        _timeFactor = 1 + TimeLevelsPrefs.GetBonusTimeFactor(GameplaySettings.Level);

        // The listener is attached only on time levels, but Destroy removes it in either case.
        if(IsTimeLevel)
            EventsBus.AddEventListener(typeof(PauseGameTimerEvent), OnPauseGameTimerEvent);
    }

    private void OnPauseGameTimerEvent(IEvent @event)
    {
        var pauseEvent = @event as PauseGameTimerEvent;
        _isPaused = pauseEvent.IsPaused;
    }

    public virtual void Destroy()
    {
        EventsBus.RemoveEventListener(OnPauseGameTimerEvent);
    }

    public void OnUserAction()
    {
        if(_isStarted)
        {
            return;
        }

        // ProcessTime does nothing until the first user action sets this flag.
        _isStarted = true;
    }

    protected bool IsTimeLevel
    {
        get { return AppModel.LevelModel.Metadata.IsTimeLimitedLevel; }
    }

    public bool NoGameResourceLeft
    {
        get
        {
            // Time runs out only once ControllerTimeLeft drops below -1, not at zero.
            if (IsTimeLevel)
                return AppModel.LevelModel.ControllerTimeLeft < -1;
            else
                return _levelProvider.LevelStats.CandyMoves >= _levelProvider.LevelStats.TotalMoves;
        }
    }

    public virtual GameState ProcessGameState()
    {
        if (_levelProvider.LevelStats.GameStatus != GameState.Playing)
        {
            return _levelProvider.LevelStats.GameStatus;
        }

        // This class only ever sets Loose; wins are set by subclasses before they call this.
        if (NoGameResourceLeft)
        {
            SetGameStateTo(GameState.Loose);
        }

        return _levelProvider.LevelStats.GameStatus;
    }

    public void ProcessTime()
    {
        if (!_isStarted || _isPaused)
            return;

        if (!IsTimeLevel
            || (_levelProvider.LevelStats.GameStatus != GameState.Playing)
            || PauseController.Paused
            || (AppModel.LevelModel.ViewState == ViewState.TasksPlaying && AppModel.LevelModel.CurrentViewStateTime >= 1.2f))
        {
            return;
        }

        // ViewTimeLeft is clamped at zero, while ControllerTimeLeft may go negative until the loss
        // resets it.
        float dt = Time.deltaTime / _timeFactor;
        AppModel.LevelModel.ControllerTimeLeft -= dt;
        AppModel.LevelModel.ViewTimeLeft = Mathf.Max(0, AppModel.LevelModel.ViewTimeLeft - dt);

        if (NoGameResourceLeft)
        {
            SetGameStateTo(GameState.Loose);
            AppModel.LevelModel.ControllerTimeLeft = 0f;
        }
    }

    public virtual bool IsTargetDone(TargetType target)
    {
        // Types with no registered test count as done.
        return !_checkTargetDoneMethods.ContainsKey(target) || _checkTargetDoneMethods[target]();
    }

    public virtual float TargetDonePercent(TargetType target)
    {
        if (_getTargetDonePercentMethods.ContainsKey(target))
        {
            return _getTargetDonePercentMethods[target]();
        }
        else
        {
            return -1.0f;
        }
    }

    protected virtual bool IsAllTargetsDone()
    {
        foreach (var kvp in _checkTargetDoneMethods)
        {
            if (!IsTargetDone(kvp.Key))
            {
                return false;
            }
        }

        return true;
    }
}
