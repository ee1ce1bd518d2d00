/*
 * Builds a chain of StartLifes lock layers at depth 150 that block actions; the outer cell has
 * index 1 (the root) and the innermost has index StartLifes (the top).
 */
using UnityEngine;

public class LockedCell : BaseContainerCell
{
    public const int MaxLockLifes = 3;

    public int CurrentLifeIndex;
    public readonly int StartLifes;


    public bool IsRoot
    {
        get { return CurrentLifeIndex == 1; }
    }

    public bool IsTop
    {
        get { return CurrentLifeIndex == StartLifes; }
    }


    public LockedCell(int lockLifes = 1) : this(1, lockLifes) { }

    private LockedCell(int lifeIndex, int totalLifes)
    {
        StartLifes = totalLifes;
        CurrentLifeIndex = lifeIndex;

        // With lockLifes 3 the chain is 1, 2, 3, each added under the one before.
        if (CurrentLifeIndex < StartLifes)
        {
            AddChild(new LockedCell(CurrentLifeIndex + 1, totalLifes));
        }
    }
	
    public override bool IsLockedForActions
    {
        get {return true; }
    }
	
	public override int DepthLevel 
	{
		get {return 150;}
	}
    
}
