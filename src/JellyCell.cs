public class JellyCell : BaseContainerCell
{
    public override int DepthLevel
    {
        get { return 5; }
    }
}
