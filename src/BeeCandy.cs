/*
 * Colored special candy that CandyFactory builds for Match4Square combinations, carrying a
 * disposition, a candy type and a combined-candy index that other code sets.
 */
using System;

public class BeeCandy : BaseColoredSpecialCandy
{
    private Type _candyType;

    public BeeCandy(CandyColors color) : base(color)
    {
    }

    public Disposition MatchedCandyDisposition { get; set; }

    public Type CandyType { get { return _candyType; } set { _candyType = value; } }
    
    public Index2D CombinedCandyIndex { get; set; }
}
