public static class ShopItems
{

    // Boosters
    public const string Life = "life"; //Life Booster
    public const string BonusMovesOrTime = "bonus_moves"; //NON Consumable Product Bonus moves/time
    public const string BonusTimeOnLoose = "booster25"; //time booster on loose
    public const string BonusMovesOnLoose = "booster26"; //moves booster on loose

}
