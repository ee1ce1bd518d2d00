/// <summary>
/// Holds the string ids of bonuses and boosters, each of which begins with its matching prefix
/// constant. AllBoosters lists all five booster ids. AllBonuses lists four bonus ids and does not
/// include HiveBonusId. Both arrays are public static fields, so their contents can be changed at
/// run time.
/// </summary>
public static class InventoryItems
{
    public const string MixerBonusId = "bonus2";
    public const string ManipulatorBonusId = "bonus1";
    public const string RandomizerBonusId = "bonus3";
    public const string BonusResourceBonusId = "bonus4";
    public const string HiveBonusId = "bonus5";
    public const string StrartBoonusIdPrefix = "bonus";

    public const string StrartBoostersIdPrefix = "booster";
    public const string BearBoosterId = "booster3";
    public const string TwistBoosterId = "booster7";
    public const string JockerBoosterId = "booster4";
    public const string BonusTimeBoosterId = "booster5";
    public const string BonusMovesBoosterId = "booster1";

    public static string[] AllBoosters = { BearBoosterId, TwistBoosterId, JockerBoosterId, BonusTimeBoosterId, BonusMovesBoosterId };
    
    public static string[] AllBonuses =
    {
        MixerBonusId,
        ManipulatorBonusId,
        RandomizerBonusId,
        BonusResourceBonusId
    };
}
