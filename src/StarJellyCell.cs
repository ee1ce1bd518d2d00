/// <summary>
/// A plain container layer whose only rule of its own is depth 6.
/// </summary>
public class StarJellyCell : BaseContainerCell
{
	public override int DepthLevel
	{
		get { return 6; }
	}
}
