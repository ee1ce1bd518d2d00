/// <summary>
/// Transactions process result status codes
/// </summary>
public enum PaymentsStatus
{
    /// <summary>
    /// Product was purchased successfuly
    /// </summary>
    Success,
    /// <summary>
    /// Fail to purchase product
    /// </summary>
    Fail,
    /// <summary>
    /// Transaction duplicates occured
    /// </summary>
    Duplicate,
    /// <summary>
    /// Failed to validate receipt data
    /// </summary>
    Invalid,
    /// <summary>
    /// Processing is not finished 
    /// </summary>
    Undefined
}
