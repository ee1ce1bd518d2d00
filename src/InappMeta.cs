/// <summary>
/// Holds one purchasable package: an id, a type string and a base amount plus a bonus amount, with
/// TotalAmount as their sum.
/// </summary>
public class InappMeta
{
    public string Id;
    public string Type;
    public int Amount;
    public int BonusAmount;

    public int TotalAmount
    {
        get { return Amount + BonusAmount; }
    }
    
    public InappMeta(string id, string type, int amount, int bonusAmount)
    {
        Id = id;
        Type = type;
        Amount = amount;
        BonusAmount = bonusAmount;
    }
}
