/*
 * Carries money settings: purchase packages, per-item tables of count to price, win money per star
 * count, and money per end bonus.
 */
using System.Collections.Generic;

public class MoneyMeta
{
    public List<InappMeta> Payments = new List<InappMeta>();
    public Dictionary<string, PriceMeta> Purchases = new Dictionary<string, PriceMeta>();

    public int BaseWinLevelMoney1Star;
    public int BaseWinLevelMoney2Star;
    public int BaseWinLevelMoney3Star;
    public int WinMoneyForEachEndBonus;
}
