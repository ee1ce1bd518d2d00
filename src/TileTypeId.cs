/// <summary>
/// Light-up item ids, in CellTypesBinary's numbering. Jelly, DoubleJelly and Ice are the jelly and
/// cream bits; the other names are matched to the nearest cell kind.
/// </summary>
public enum TileTypeId
{
    Jelly = CellTypesBinary.JELLY1,
    DoubleJelly = CellTypesBinary.JELLY2,
    Ice = CellTypesBinary.CREAM,
    Glass = CellTypesBinary.LOCK,
    Licorice = CellTypesBinary.FUDGE,
    Bubble = CellTypesBinary.GUM4,
    IceFish = CellTypesBinary.POPCORN
}
