/// <summary>
/// Immutable record of one validation request: the product id, the key or signature to check, and
/// the raw response JSON. It is handed to OnSuccess and OnError subscribers.
/// </summary>
public class ValidateItem
{
    public ValidateItem(string productId, string keyForValidate, string responseJson) {
        this.productId = productId;
        this.keyForValidate = keyForValidate;
        this.responseJson = responseJson;
    }

    private string productId;

    public string ProductId {
        get { return productId; }
    }

    private string keyForValidate;

    public string KeyForValidate {
        get { return keyForValidate; }
    }

    private string responseJson;

    public string ResponseJson {
        get { return responseJson; }
    }
}
