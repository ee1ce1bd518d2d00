/// <summary>
/// Non-destructable layer at depth 1000 that blocks actions and disables the candy in its cell.
/// </summary>
public class ClamberLockCell : BaseContainerCell
{
	public override bool IsLockedForActions 
    {
        get { return true; }
    }

	public override bool IsDestructable
	{
		get { return false; }
	}

	public override bool CandyIsDisabled 
	{
		get { return true; }
	}

	public override int DepthLevel
	{
		get { return 1000; }
	}
}
