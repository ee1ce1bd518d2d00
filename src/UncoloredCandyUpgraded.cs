/// <summary>
/// A coloured candy that takes its colour at construction, with no other behaviour.
/// </summary>
public class UncoloredCandyUpgraded : BaseColoredCandy
{
	public UncoloredCandyUpgraded(CandyColors color) : base(color)
	{
	}
}
