/// <summary>
/// Flurry analytics events. No Flurry SDK is built in, so each event goes to the debug log.
/// </summary>
public static class FlurryStatistic
{
    /// <summary>
    /// Each event becomes one debug log line: the name, then the values joined by commas via
    /// ToString. For example, LevelStarted(5, "main", 2) logs "Flurry event LevelStarted: 5, main,
    /// 2". With no values, the line ends after the colon.
    /// </summary>
    private static void LogEvent(string name, params object[] values)
    {
        DebugUtils.Log("Flurry event " + name + ": " + string.Join(", ", values), DebugLevel.Debug);
    }

    /// <summary>
    /// Level events pass the level, policy and play count, in that order.
    /// </summary>
    public static void LevelStarted(int level, string policy, int playCount) { LogEvent("LevelStarted", level, policy, playCount); }
    public static void LevelRestarted(int level, string policy, int playCount) { LogEvent("LevelRestarted", level, policy, playCount); }
    /// <summary>
    /// Eight values are logged in parameter order. Swapping two int arguments still compiles but
    /// changes the log line.
    /// </summary>
    public static void LevelFinished(int level, int time, int moves, int looseCount, int score, int stars, string policy, int playCount) { LogEvent("LevelFinished", level, time, moves, looseCount, score, stars, policy, playCount); }
    /// <summary>
    /// Booleans log as True or False.
    /// </summary>
    public static void LastChanceUsed(int level, string policy, bool isAdShow) { LogEvent("LastChanceUsed", level, policy, isAdShow); }
    public static void BoosterUsed(string boosterId, int level, string policy) { LogEvent("BoosterUsed", boosterId, level, policy); }
    public static void TutorialStarted(string id) { LogEvent("TutorialStarted", id); }
    public static void TutorialFinished(string id) { LogEvent("TutorialFinished", id); }
    public static void FirstTimeWindowOpened(string window) { LogEvent("FirstTimeWindowOpened", window); }
    /// <summary>
    /// The given name is the event name, logged with no values.
    /// </summary>
    public static void CustomEvent(string name) { LogEvent(name); }
    public static void SocialConnectPressed() { LogEvent("SocialConnectPressed"); }
    public static void SocialInvitePressed() { LogEvent("SocialInvitePressed"); }
    public static void SocialConnected(string userId) { LogEvent("SocialConnected", userId); }
    public static void SocialLogOut() { LogEvent("SocialLogOut"); }
    public static void AddMoneyPressed() { LogEvent("AddMoneyPressed"); }
    public static void StartOfferPurchashed() { LogEvent("StartOfferPurchashed"); }
    public static void BuyMoneyPressed(int amount) { LogEvent("BuyMoneyPressed", amount); }
    public static void MoneyPurchasheNotValid(string productId) { LogEvent("MoneyPurchasheNotValid", productId); }
    public static void MoneyPurchashed(int amount, int levelId) { LogEvent("MoneyPurchashed", amount, levelId); }
    public static void Rating(bool isConfirm, int levelId, int showCount, int ab) { LogEvent("Rating", isConfirm, levelId, showCount, ab); }
}
