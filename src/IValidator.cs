public interface IValidator
{
    /// <summary>
    /// Validate purchase data with received for public key.
    /// Method will call native or http validation
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="responseJson"></param>
    void Validate(string productId, string keyForValidate, string responseJson);
}
