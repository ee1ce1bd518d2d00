/// <summary>
/// Candy that cannot take part in matches but keeps every other default.
/// </summary>
public class BowCandy : BaseCandy
{
    public override bool IsMatchable { get { return false; } }
}
