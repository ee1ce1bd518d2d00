/// <summary>
/// Builds a cannon wrapped in lockStage nested CannonLockCell layers, each added under the previous
/// one. LockStage counts the layers left: each successful DestroyLastChild lowers it by one, and
/// IsActive turns true at zero or below. The cannon always blocks actions and candies, and it is
/// destructable only through a destructable child.
/// </summary>
public class CannonCell : BaseContainerCell
{
    public int LockStage;

    public CannonCell(int lockStage)
    {
        LockStage = lockStage;

        BaseContainerCell parentCell = this;
        for (int i = 0; i < lockStage; i++)
        {
            var lockCell = new CannonLockCell();
            parentCell.AddChild(lockCell);
            parentCell = lockCell;
        }
    }

    public bool IsActive
    {
        get { return LockStage <= 0; }
    }

    public override bool IsLockedForActions
    {
        get { return true; }
    }

    public override bool IsAvailableForCandy
    {
        get { return false; }
    }

    public override bool IsDestructable
    {
        get { return _childCell != null && _childCell.IsDestructable; }
    }

    public override ICell DestroyLastChild()
    {
        var removedCell = base.DestroyLastChild();

        if (removedCell != null)
            LockStage--;

        return removedCell;
    }

    public override int DepthLevel
    {
        get { return 100; }
    }
}
