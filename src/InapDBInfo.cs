/// <summary>
/// Pairs a product id with its validation key; ToString joins them as "id : key".
/// </summary>
public class InapDBInfo
{
    public string ProductId;
    public string ValidationKey;

    public InapDBInfo() { }

    public InapDBInfo(string productId, string validationKey)
    {
        ProductId = productId;
        ValidationKey = validationKey;
    }

    public override string ToString()
    {
        return ProductId + " : " + ValidationKey;
    }
}
