/*
 * Turns game events into Unity Analytics events. Level start, complete and fail use the standard
 * AnalyticsEvent calls. Everything else goes through Analytics.CustomEvent with a fixed event name
 * and a dictionary of named parameters. Values arrive already rounded by the caller and are sent
 * as given. The static constructor runs before the first call, so analytics are switched on before
 * any event is sent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public static class UnityStatistic
{
    static UnityStatistic() {
        Analytics.enabled = true;
        Analytics.initializeOnStartup = true;
    }

    public static void LevelFinished(int levelId, int playTime, int movesUsed, int looseCount, int score, int starsCount,
        string policyName, int winRate, int playCount) {
        // first_time is true when playCount is at most 1. Statistic passes the count before
        // incrementing it, so a first finish reports 1 and true.
        AnalyticsEvent.LevelComplete(levelId, new Dictionary<string, object>() {
            {"score" , score },
            {"stars" , starsCount },
            {"first_time" , playCount <=1},
            {"play_counts" , playCount},
            {"duration" , playTime},
            {"moves_used" , movesUsed},
            {"loose_count" , looseCount},
            {"policy" ,policyName},
            {"win_rate" , winRate}
        });
    }

    public static void LevelStarted(int levelId, string policyName, int playCount) {
        AnalyticsEvent.LevelStart(levelId, new Dictionary<string, object>() {
            {"policy" ,policyName},
            {"play_counts" ,playCount},
        });
    }

    public static void LevelRestarted(int levelId, string policyName, int playCount) {
        // A custom event has no level argument, so the level is sent as level_index.
        Analytics.CustomEvent("level_restart", new Dictionary<string, object>() {
            {"level_index", levelId },
            {"policy" ,policyName},
            {"play_counts" ,playCount}
        });
    }
    public static void LevelLoosed(int levelId, int movesUsed, int looseCount, string policyName, int playCount)
    {
        // Uses the same first_time rule as LevelFinished, without score, stars, duration or win
        // rate.
        AnalyticsEvent.LevelFail(levelId,  new Dictionary<string, object>() {
            {"first_time" , playCount <=1},
            {"play_counts" , playCount},
            {"moves_used" , movesUsed},
            {"loose_count" , looseCount},
            {"policy" ,policyName},
        });
    }

    public static void BoosterUsed(string boosterId, int levelId, string policyName) {
        // All boosters share one event name and are told apart by the booster parameter.
        Analytics.CustomEvent("BOOSTER_USED", new Dictionary<string, object>() {
            {"level", levelId},
            {"booster", boosterId},
            {"policy", policyName},
        });
    }

    public static void TutorialStarted(string tutorialId) {
        Analytics.CustomEvent("TUTORIAL_STARTED", new Dictionary<string, object>() {
            {"tutorial_id", tutorialId},
        });
    }
    
    public static void TutorialFinished(string tutorialId, int tutorTime) {
        Analytics.CustomEvent("TUTORIAL_FINISHED", new Dictionary<string, object>() {
            {"tutorial_id", tutorialId},
            {"tutor_time",tutorTime},
        });
    }

    public static void LastChanceUsed(int levelId, string policyName, bool isAdShow = false) {
        // is_ad carries isAdShow, which is false unless the caller sets it.
        Analytics.CustomEvent("LAST_CHANCE_USED", new Dictionary<string, object>() {
            {"level", levelId},
            {"policy", policyName},
            {"is_ad", isAdShow},
        });
    }
    
    public static void AddMoneyPressed() {
        // Sent with no parameters.
        Analytics.CustomEvent("ADD_MONEY_PRESSED");
    }
    
    public static void BuyMoneyPressed(int amount) {
        Analytics.CustomEvent("BUY_MONEY_PRESSED", new Dictionary<string, object>() {
            {"amount", amount},
        });
    }
    
    public static void MoneyPurchasheNotValid(string productId) {
        Analytics.CustomEvent("MONEY_PURCHASHE_FAILED", new Dictionary<string, object>() {
            {"product", productId},
        });
    }

    public static void MoneyPurchashed(int amount, int levelId = -1) {
        // A level of -1 is sent as given when the caller supplied none.
        Analytics.CustomEvent("MONEY_PURCHASHED", new Dictionary<string, object>() {
            {"amount", amount},
            {"level", levelId},
        });
    }
}
