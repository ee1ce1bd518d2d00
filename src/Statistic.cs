/*
 * Sends game events to FlurryStatistic and UnityStatistic, rounding values first and keeping
 * per-level counters and first-time flags in PlayerPrefs. Level counts come from keys built as a
 * prefix plus the level id, read with a default of 1. Only LevelFinished writes its counter back;
 * the other methods report without changing it. Tutorial timing uses a static start time, which
 * TutorialStarted must set before TutorialFinished reads it.
 */
using UnityEngine;
using DG.Tweening;

public class Statistic
{
    public const string PlayLevelCountKeyPrefix = "PlayLevelsCount_";
    public const string FinishLevelCountKeyPrefix = "FinishLevelsCount_";
    public const string FirstTimeDialogOpenedKeyPrefix = "FirstTimeDialogOpened_";

    private static System.DateTime _startTutorialTime;

    public static void LevelStarted(int levelId, string policyName) {
        // Reads the play count without storing a new one; a level with no saved key reports 1.
        int playCount = PlayerPrefs.GetInt(PlayLevelCountKeyPrefix + levelId, 1);
        FlurryStatistic.LevelStarted(levelId, policyName, playCount);
        UnityStatistic.LevelStarted(levelId, policyName, playCount);
    }
    
    public static void LevelRestarted(int levelId, string policyName) {
        int playCount = PlayerPrefs.GetInt(PlayLevelCountKeyPrefix + levelId, 1);
        FlurryStatistic.LevelRestarted(levelId, policyName, playCount);
        UnityStatistic.LevelRestarted(levelId, policyName, playCount);
    }

    public static void LevelFinished(int levelId, int playTime, int movesUsed, int looseCount, int score, int starsCount, string policyName) {
        int playCount = PlayerPrefs.GetInt(FinishLevelCountKeyPrefix + levelId, 1);
        // Rounds score to the nearest thousand and time up to a multiple of ten. For example,
        // score 12600 and time 41 give 13000 and 50.
        int roundScore = Mathf.RoundToInt(score / 1000.0f) * 1000;
        int roundedTime = Mathf.CeilToInt(playTime / 10.0f) * 10;
        // This is integer division: 0 losses give 100, 1 gives 50 and 2 gives 33. looseCount must
        // not be -1.
        int winProcent = 100 / (looseCount + 1);
        
        FlurryStatistic.LevelFinished(levelId, roundedTime, movesUsed, looseCount, roundScore, starsCount, policyName, playCount);
        UnityStatistic.LevelFinished(levelId, roundedTime, movesUsed, looseCount, roundScore, starsCount, policyName, winProcent, playCount);
        
        // The counter is stored after reporting, so the first finish reports 1 and the next
        // reports 2.
        PlayerPrefs.SetInt(FinishLevelCountKeyPrefix + levelId, playCount + 1);
    }
    
    public static void LevelLoosed(int levelId, int playTime, int movesUsed, int looseCount, string policyName) {
        // Uses the finish counter, so a loss reports one more than the number of finishes so far.
        int playCount = PlayerPrefs.GetInt(FinishLevelCountKeyPrefix + levelId, 1);
        UnityStatistic.LevelLoosed(levelId, movesUsed, looseCount, policyName, playCount);
    }
    
    public static void LastChanceUsed(int levelId, string policyName, bool isAdShow = false) {
        FlurryStatistic.LastChanceUsed(levelId, policyName, isAdShow);
        UnityStatistic.LastChanceUsed(levelId, policyName, isAdShow);
    }

    public static void BoosterUsed(string boosterId, int levelId, string policyName) {
        FlurryStatistic.BoosterUsed(boosterId, levelId, policyName);
        UnityStatistic.BoosterUsed(boosterId, levelId, policyName);
    }

    public static void TutorialStarted(string tutorialId) {
        _startTutorialTime = System.DateTime.Now;
        FlurryStatistic.TutorialStarted(tutorialId);
        UnityStatistic.TutorialStarted(tutorialId);
    }
    
    public static void TutorialFinished(string tutorialId) {
        // Seconds since the last TutorialStarted, rounded up to tens; for example, 23 seconds
        // gives 30.
        int roundedTutorTime = Mathf.CeilToInt((float) (System.DateTime.Now - _startTutorialTime).TotalSeconds / 10.0f) * 10;
        FlurryStatistic.TutorialFinished(tutorialId);
        UnityStatistic.TutorialFinished(tutorialId, roundedTutorTime);
    }

    public static void FirstTimeWindowOpened(string windowName) {
        string key = FirstTimeDialogOpenedKeyPrefix + windowName;
        // Reported once per window name per device, because the key stays set afterwards.
        if (PlayerPrefs.HasKey(key)) return;

        FlurryStatistic.FirstTimeWindowOpened(windowName);
        PlayerPrefs.SetInt(key, 1);
    }

    public static void CustomEvent(string eventName) {
        // Custom and social events go to FlurryStatistic only.
        FlurryStatistic.CustomEvent(eventName);
    }

    public static void SocialConnectPressed() {
        FlurryStatistic.SocialConnectPressed();
    }
    
    public static void SocialInvitePressed() {
        FlurryStatistic.SocialInvitePressed();
    }

    public static void SocialConnected(string userId) {
        FlurryStatistic.SocialConnected(userId);
    }

    public static void SocialLogOut() {
        FlurryStatistic.SocialLogOut();
    }

    public static void AddMoneyPressed() {
        FlurryStatistic.AddMoneyPressed();
        UnityStatistic.AddMoneyPressed();
    }

    public static void StartOfferPurchashed() {
        FlurryStatistic.StartOfferPurchashed();
    }
    
    public static void BuyMoneyPressed(int amount) {
        FlurryStatistic.BuyMoneyPressed(amount);
        UnityStatistic.BuyMoneyPressed(amount);
    }

    public static void MoneyPurchasheNotValid(string productId) {
        FlurryStatistic.MoneyPurchasheNotValid(productId);
        UnityStatistic.MoneyPurchasheNotValid(productId);
    }

    public static void MoneyPurchashed(int amount, int levelId = -1) {
        // levelId is -1 when the caller passes none.
        FlurryStatistic.MoneyPurchashed(amount, levelId);
        UnityStatistic.MoneyPurchashed(amount, levelId);
    }
    
     public static void Rating(bool isConfirm, int levelId, int showCount, int ab) {
        // Rating events go to FlurryStatistic only.
        FlurryStatistic.Rating(isConfirm, levelId, showCount, ab);
    }
}
