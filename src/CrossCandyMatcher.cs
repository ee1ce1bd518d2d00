/// <summary>
/// Activates a cross candy through the shared cross routine, passing the value 1 and a cross-blow
/// effect at its index.
/// </summary>
public class CrossCandyMatcher : BaseCrossCandyMatcher
{
	public override SpecialCandyMatchInfo OnCandyMatched(ICandy candy, Index2D candyIndex, ICandyField field, ILevelProvider levelProvider)
	{
		return BaseCrossCandyMatcher.ProcessCrossActivation(candy, candyIndex, field,
			1, new PlayEffectCommand(PlayEffectCommand.Effects.CrossBlow, candyIndex));
	}
}
