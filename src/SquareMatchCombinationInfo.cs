/// <summary>
/// Records a block of same-coloured cells passed to its constructor, four of them when built by
/// MatchesFinder, and always reports its type as Match4Square.
/// </summary>
public class SquareMatchCombinationInfo : BaseMatchCombinationInfo
{
    public SquareMatchCombinationInfo(CandyColors color, params Index2D[] indexes) : base(color)
    {
        MatchIndexes.AddRange(indexes);
    }

    public override CandyCombinations CombinationType
    {
        get
        {
            return CandyCombinations.Match4Square;
        }
    }

    public override string ToString()
    {
        return "Match Square color = " + Color + " count = " + MatchIndexes.Count;
    }
}
