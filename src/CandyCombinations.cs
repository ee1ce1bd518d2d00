/// <summary>
/// All types of combinations from 3 items
/// </summary>
public enum CandyCombinations
{
    Match3,
    Match4Row,
    Match4Square,
    Match5Row,
    Match5Cross,
    NotMatch,
}
