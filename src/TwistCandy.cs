/// <summary>
/// A coloured special candy whose fixed disposition decides whether its matcher clears a row or a
/// column; IsBonus is a settable flag.
/// </summary>
public class TwistCandy : BaseColoredSpecialCandy
{
    private Disposition _disposition;

    public bool IsBonus { get; set; }  

    public TwistCandy(CandyColors color, Disposition disposition) : base(color)
    {
        _disposition = disposition;
    }
    
    public Disposition Disposition
    {
        get { return _disposition; }
    }


}
