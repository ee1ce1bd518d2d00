/// <summary>
/// Candy view base that adds a CandyColors value named Color.
/// </summary>
public abstract class BaseColoredCandyView: BaseCandyView
{
    public CandyColors Color;
}
