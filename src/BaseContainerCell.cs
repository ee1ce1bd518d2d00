/*
 * Implements a cell that holds at most one direct child, so layers form a singly linked chain.
 * Most queries defer to the child when one exists. Adding keeps the chain ordered by DepthLevel.
 * Removal either peels off the innermost layer or unlinks the first layer of a given type.
 */
using System;

public abstract class BaseContainerCell : BaseCell
{
    protected ICell _childCell;

    public override bool IsAvailableForCandy
    {
        get { return _childCell == null || _childCell.IsAvailableForCandy; }
    }

    public override bool IsLockedForActions
    {
        get {return _childCell != null && _childCell.IsLockedForActions; }
    }

    public override bool DestroyFromAroundMatches
    {
        get { return _childCell != null && _childCell.DestroyFromAroundMatches; }
    }

    public override bool CandyIsDisabled
    {
        get { return _childCell != null && _childCell.CandyIsDisabled; }
    }

    public override bool IsDestructable
    {
        get { return _childCell == null || _childCell.IsDestructable; }
    }

    public override ICell GetChild
    {
        get { return _childCell; }
    }

    public override void AddChild(ICell cell)
    {
        if (_childCell == null)
        {
            _childCell = cell;
        }
        else
        {
            // A smaller depth goes above. With an IceCell (30) as child, adding a LockedCell (150)
            // passes it down, while adding a FreeCell (1) wraps the ice and takes its place. Equal
            // depths go below.
            if (cell.DepthLevel >= _childCell.DepthLevel)
            {
                _childCell.AddChild(cell);                
            }
            else
            {
                cell.AddChild(_childCell);
                _childCell = cell;
            }
        }
    }

    public override ICell FindChild(Type type)
    {
        if (GetType() == type)
            return this;

        var child = GetChild;

        return child != null ? child.FindChild(type) : null;
    }

    public override ICell DestroyLastChild()
    {
        if (_childCell == null)
        {
            return null;
        }
        // Recurses until the child has no child, so only the innermost layer can be removed, and
        // only if it is destructable.
        if (_childCell.GetChild != null)
        {
            return _childCell.DestroyLastChild();
        }

        if (!_childCell.IsDestructable)
            return null;

        var removableCell = _childCell;
        _childCell = null;

        return removableCell;
    }

    public override int DepthLevel
    {
        // Subclasses that keep this value sort below every other layer when added.
        get { return int.MaxValue; }
    }

    public override ICell DestroyChild(Type type)
    {
        if (_childCell == null)
            return null;

        if (_childCell.GetType() == type)
        {
            var removableItem = _childCell;
            // Splices the removed layer's own child up so that the layers below it stay attached.
            _childCell = removableItem.GetChild;
            return removableItem;
        }
        
        if (_childCell.GetChild != null)
            return _childCell.DestroyChild(type);

        return null;
    }
}
