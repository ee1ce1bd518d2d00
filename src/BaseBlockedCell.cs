/*
 * Defines cells that fill a slot without holding anything: no candy, no child, always locked,
 * never destructable, and sitting at depth 0.
 */
using System;

public abstract class BaseBlockedCell : BaseCell
{
    public override bool IsAvailableForCandy
    {
        get { return false; }
    }

    public override ICell GetChild
    {
        get { return null; }
    }

    public override bool IsLockedForActions
    {
        get { return true; }
    }

    public override ICell FindChild(Type type)
    {
        // Matches the exact runtime type only, so asking for a base type returns null.
        return type == GetType() ? this : null;
    }

    /// <summary>
    /// The argument is dropped, so no cell can be nested below a blocked cell.
    /// </summary>
    public override void AddChild(ICell cell)
    {
    }

    public override ICell DestroyLastChild()
    {
        return null;
    }

    public override bool IsDestructable
    {
        get { return false; }
    }

    public override bool DestroyFromAroundMatches 
    {
        get { return false; }
    }

    public override bool CandyIsDisabled
    {
        get { return true; }
    }

    public override int DepthLevel
    {
        get { return 0; }
    }

    public override ICell DestroyChild(Type type)
    {
        return null;
    }
}
