/// <summary>
/// An ordinary playable layer at depth 1, so deeper layers added to its container go beneath it.
/// Its spawn-point, fruit-basket, portal-in and portal-out flags are fixed at construction, either
/// from the arguments or from CellMetadata, where the basket flag comes from IsIngredientOut. Note
/// that the argument order puts isPortalOut before isPortalIn. The partner portal indexes are set
/// afterwards through InitPortalIn and InitPortalOut. The cell is destructable only through a
/// destructable child.
/// </summary>
public class FreeCell : BaseContainerCell
{
    private readonly bool _isSpawnPoint;
    private readonly bool _isFruitsBasket;
    private readonly bool _isPortalIn;
    private readonly bool _isPortalOut;
    
    private Index2D _portalOutIndex;
    private Index2D _portaInIndex;
    
    public FreeCell(bool isSpawnPoint = false, bool isFruitsBasket = false, bool isPortalOut = false, bool isPortalIn = false)
    {
        _isSpawnPoint = isSpawnPoint;
        _isFruitsBasket = isFruitsBasket;
        _isPortalIn = isPortalIn;
        _isPortalOut = isPortalOut;
    }

    public FreeCell(CellMetadata meta)
    {
        _isSpawnPoint = meta.IsSpawnPoint;
        _isFruitsBasket = meta.IsIngredientOut;
        _isPortalIn = meta.IsPortalIn;
        _isPortalOut = meta.IsPortalOut;
    }

    public void InitPortalIn(Index2D portalOutIndex)
    {
        _portalOutIndex = portalOutIndex;
    }

    public void InitPortalOut(Index2D portaInIndex)
    {
        _portaInIndex = portaInIndex;
    }

    public bool IsSpawnPoint
    {
        get { return _isSpawnPoint; }
    }

    public bool IsFruitsBasket
    {
        get { return _isFruitsBasket; }
    }

    public bool IsPortalIn
    {
        get { return _isPortalIn; }
    }

    public bool IsPortalOut
    {
        get { return _isPortalOut; }
    }

    public Index2D PortalOutIndex
    {
        get { return _portalOutIndex; }
    }

    public Index2D PortaInIndex
    {
        get { return _portaInIndex; }
    }
	
    public override bool IsDestructable
    {
        get { return GetChild != null && GetChild.IsDestructable; }
    }
	
	public override int DepthLevel 
	{
		get { return 1; }
	}
}
