/// <summary>
/// Adds a color to the base candy, set at construction and changeable later through the Color
/// property.
/// </summary>
public abstract class BaseColoredCandy : BaseCandy
{
    private CandyColors _color;

    protected BaseColoredCandy(CandyColors color)
    {
        _color = color;
    }

    public CandyColors Color
    {
        get { return _color; }
        set { _color = value; }
    }
}
