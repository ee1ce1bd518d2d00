/// <summary>
/// Holds one item's collected amount and a shown flag; ToString gives, for example, "x : { c: 3 s:
/// True }".
/// </summary>
public struct CollectionItemInfo
{
    public string ItemId;
    public int Amount;
    public bool CollectShowed;

    public CollectionItemInfo(string itemId, int amount, bool collectShowed)
    {
        this.ItemId = itemId;
        this.Amount = amount;
        this.CollectShowed = collectShowed;
    }

    public override string ToString()
    {
        return ItemId + " : { c: " + Amount + " s: " + CollectShowed + " }";
    }
}
