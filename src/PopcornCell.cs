/// <summary>
/// Layer at depth 200 that accepts a candy but disables it, blocks actions, and is destroyed by
/// matches beside it.
/// </summary>
public class PopcornCell : BaseContainerCell
{
    public override bool IsLockedForActions
    {
        get { return true; }
    }

    public override bool IsAvailableForCandy
    {
        get { return true; }
    }

    public override bool DestroyFromAroundMatches
    {
        get { return true; }
    }

    public override bool CandyIsDisabled
    {
        get { return true; }
    }

    public override int DepthLevel
    {
        get { return 200; }
    }
}
