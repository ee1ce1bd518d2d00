/*
 * AppModel holds the current level's model and app-wide values in static fields. LevelModel is the
 * per-level runtime state built from the level's metadata. View state changes go through
 * SetViewState so that elapsed time can be measured. The remaining time is written to the
 * controller and view copies at once.
 */
using UnityEngine;

public static class AppModel
{
    public static LevelModel LevelModel;
    public static int Level = 0;
    public static StartOfferABTest StartOffer = new StartOfferABTest();
}

public class LevelModel
{
    public LevelMetadata Metadata;

    public LevelResultInfo ResultInfo;
    public ActivatedBonuses Bonuses;
    public bool GameIsEnding;//show result windows
    public bool DebugMode;

    public float ControllerTimeLeft;
    public float ViewTimeLeft;
    public float StartLevelTime;//real time

    public int PopcornsOnFieldCount;//popcorn.IsFloating=true
    public int FillersOnFieldCount;//Jocker and Cross
    public int Fillers2OnFieldCount;//Cross and Cross
    public int Fillers3OnFieldCount;
    public int BonusMovesUsedTimesCount;//Rocket|Twist|Bomb vs Rocket|Twist|Bomb
    public int ReadyToDetonateBombsCount;

    public ViewState ViewState;
    /// <summary>
    /// Holds Time.time from when the current view state began, and CurrentViewStateTime subtracts
    /// it. Setting ViewState directly leaves this time stale.
    /// </summary>
    float _startViewStateTime;

    public int TimeBonusesCountAtScene;

    public void SetViewState(ViewState state)
    {
        ViewState = state;
        _startViewStateTime = Time.time;
    }

    public float CurrentViewStateTime
    {
        get
        {
            return Time.time - _startViewStateTime;
        }
    }

    /// <summary>
    /// Write-only; reads go to ViewTimeLeft or ControllerTimeLeft.
    /// </summary>
    public float TimeLeft
    {
        set
        {
            ViewTimeLeft = value;
            ControllerTimeLeft = value;
        }
    }

    public LevelModel(LevelMetadata metadata)
    {
        Metadata = metadata;
    }
}

public class LevelResultInfo
{
    public LevelStats CurrentLevelResult;//level (fail, completed, total result) stats
    public int TotalScore;
    public int Stars;

    public LevelResultInfo(LevelStats currentLevelResult, int totalScore, int stars)
    {
        CurrentLevelResult = currentLevelResult;
        TotalScore = totalScore;
        Stars = stars;
    }
}
