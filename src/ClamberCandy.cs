/// <summary>
/// Colored candy that cannot be mixed or moved, though it stays matchable and destroyable.
/// </summary>
public class ClamberCandy : BaseColoredCandy
{
    public ClamberCandy(CandyColors color) : base(color)
    {
    }

    public override bool IsMixable
    {
        get { return false; }
    }

    public override bool IsMovable
    {
        get { return false; }
    }
}
