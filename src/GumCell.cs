/*
 * Builds a stack of gum layers at depth 20 that block actions and candies and are destroyed by
 * matches beside them, numbered downward from MaxGumLifes.
 */
using UnityEngine;

public class GumCell : BaseContainerCell
{
    public const int MaxGumLifes = 4;

    public int ChildIndex;
    public readonly int StartLifes;

    public GumCell(int totalLifes = 4) : this(MaxGumLifes, totalLifes) { }

    public bool IsRoot
    {
        get { return ChildIndex == MaxGumLifes; }
    }

    public bool IsTop
    {
        get { return ChildIndex == MaxGumLifes - StartLifes + 1; }
    }

    private GumCell(int childIndex, int totalLifes = MaxGumLifes)
    {
        StartLifes = totalLifes;
        ChildIndex = childIndex;
        
        // With totalLifes 2 the chain is index 4 then index 3, so the outer cell is the root and
        // index 3 (4 − 2 + 1) is the top.
        if (childIndex > MaxGumLifes - totalLifes + 1)
        {
            AddChild(new GumCell(childIndex - 1, totalLifes));
        }
    }
    
    public override bool IsLockedForActions
    {
        get { return true; }
    }

    public override bool IsAvailableForCandy
    {
        get { return false; }
    }

    public override bool DestroyFromAroundMatches
    {
        get { return true; }
    }
	
	public override int DepthLevel 
	{
		get { return 20; }
	}
    
}
