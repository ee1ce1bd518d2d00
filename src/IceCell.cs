public class IceCell : BaseContainerCell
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

    public override int DepthLevel
    {
        get { return 30; }
    }
}
