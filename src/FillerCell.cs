/// <summary>
/// A container layer at depth 2 that stores a filler type index, which can be changed later, and is
/// destructable only when it holds a destructable child.
/// </summary>
public class FillerCell : BaseContainerCell
{
    private int _fillerTypeIndex;


    public int FillerTypeIndex
    {
        get { return _fillerTypeIndex; }
        set { _fillerTypeIndex = value; }
    }
	
    public FillerCell(int fillerTypeIndex = 0)
    {
        _fillerTypeIndex = fillerTypeIndex;
    }
	
    public override bool IsDestructable
    {
        get { return GetChild != null && GetChild.IsDestructable; }
    }

    public override int DepthLevel
    {
        get { return 2; }
    }
}
