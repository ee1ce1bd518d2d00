/// <summary>
/// Candy, which can be "activated" with native candyField API 
/// </summary>
public interface ISpecialCandy
{
    /// <summary>
    /// Once IsActivated is true, the field should not activate the candy again.
    /// </summary>
    bool IsActivated { get; }
    void Activate(bool isUserAction);
}
