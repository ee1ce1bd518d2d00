/// <summary>
/// Item id and quantity pair; being a struct, it is copied on assignment.
/// </summary>
public struct ItemMetadata
{
    public int Id;
    public int Quantity;
}
