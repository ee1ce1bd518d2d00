/// <summary>
/// Candy that cannot be destroyed, matched or mixed, but stays movable through the inherited
/// default.
/// </summary>
public class BaseFruit : BaseCandy, IFruit
{
    public override bool IsDestoyable { get { return false; } }

    public override bool IsMatchable { get { return false; } }

    public override bool IsMixable { get { return false; } }
}
