/*
 * Declares the shared contract the cell layers implement; every member is abstract except
 * ChangeStateIndex, a plain settable counter.
 */
using System;

public abstract class BaseCell : ICell
{
    /// <summary>
    /// The joker matcher sets this to the field's current processing state index when it replaces a
    /// candy in this cell.
    /// </summary>
    public int ChangeStateIndex { get; set; }

    public abstract bool IsAvailableForCandy { get; }
    public abstract bool IsLockedForActions { get; }
    public abstract ICell GetChild { get; }
    public abstract ICell FindChild(Type type);
    public abstract void AddChild(ICell cell);
    public abstract ICell DestroyLastChild();
    public abstract bool DestroyFromAroundMatches { get; }
    public abstract bool CandyIsDisabled { get; }
    
    public abstract bool IsDestructable { get; }
    public abstract int DepthLevel { get; }
    public abstract ICell DestroyChild(Type type);
}
