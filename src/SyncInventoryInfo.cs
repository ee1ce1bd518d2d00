/// <summary>
/// Pairs an inventory item's current amount with the amount at its last sync; ToString also shows
/// the difference.
/// </summary>
public struct SyncInventoryInfo
{
    public string ItemId;
    public int Amount;
    public int LastSyncAmount;

    /// <summary>
    /// The change since the last sync. Amount 7 with LastSyncAmount 4 gives 3; the result is
    /// negative when the amount has gone down.
    /// </summary>
    public int DeltaAmount
    {
        get { return Amount - LastSyncAmount; }
    }

    public SyncInventoryInfo(string itemId, int amount, int lastSyncAmount)
    {
        this.ItemId = itemId;
        this.Amount = amount;
        this.LastSyncAmount = lastSyncAmount;
    }

    public override string ToString()
    {
        return ItemId + " : { c: " + Amount + " l: " + LastSyncAmount + " d: " + DeltaAmount + " }";
    }
}
