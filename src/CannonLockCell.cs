/// <summary>
/// One lock layer of a cannon, at depth 101: it blocks actions and candies, is always destructable,
/// and is destroyed by matches beside it.
/// </summary>
public class CannonLockCell : BaseContainerCell
{
    public override bool IsLockedForActions
    {
        get { return true; }
    }

    public override bool IsAvailableForCandy
    {
        get { return false; }
    }

    public override bool DestroyFromAroundMatches
    {
        get { return true; }
    }

    public override bool IsDestructable
    {
        get { return true; }
    }
    
    public override int DepthLevel
    {
        get { return 101; }
    }
}
