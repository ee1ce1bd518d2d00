/// <summary>
/// Colored candy with no behaviour beyond BaseColoredCandy defaults.
/// </summary>
public class FillerWellCandy : BaseColoredCandy
{
    public FillerWellCandy(CandyColors color) : base(color)
    {
        
    }
}
