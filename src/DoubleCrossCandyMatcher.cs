/// <summary>
/// Activates a double cross candy through the shared cross routine, passing the value 2 and a
/// double-cross blow effect.
/// </summary>
public class DoubleCrossCandyMatcher : BaseCrossCandyMatcher
{
	public override SpecialCandyMatchInfo OnCandyMatched(ICandy candy, Index2D candyIndex, ICandyField field, ILevelProvider levelProvider)
	{
		return BaseCrossCandyMatcher.ProcessCrossActivation(candy, candyIndex, field,
			2, new PlayEffectCommand(PlayEffectCommand.Effects.DoubleCrossBlow, candyIndex));
	}
}
