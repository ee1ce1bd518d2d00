/// <summary>
/// Records the request and reports success at once, without checking any receipt.
/// </summary>
public class IosValidator : BaseValidator
{
    public override void Validate(string productId, string keyForValidate, string responseJson) {
        base.Validate(productId, keyForValidate, responseJson);
        
        OnSuccessPayment(true);
    }
}
