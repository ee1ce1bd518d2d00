/*
 * Colored special candy implementing ITwoActivationCandy, with a settable ActivationIndex.
 */
using System.Runtime.CompilerServices;

public class CrossCandy : BaseColoredSpecialCandy, ITwoActivationCandy
{
    public int ActivationIndex { get; set; }

    public CrossCandy(CandyColors color) : base(color)
    {
        
    }
}
