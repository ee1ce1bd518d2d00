/// <summary>
/// Called when a candy matches, with field and level access, and returns SpecialCandyMatchInfo.
/// </summary>
public interface ICandyMatcher
{
    SpecialCandyMatchInfo OnCandyMatched(ICandy candy, Index2D candyIndex, ICandyField field, ILevelProvider levelProvider);
}
