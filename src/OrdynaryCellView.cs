/*
 * Holds a cell's child views keyed by cell model, and parents each one under this view at a z
 * offset of its DeltaDepth. Destroying a child first removes it from the dictionary. It then
 * reveals the next gum layer, or the next lower bubble life, among the remaining children, and
 * finally destroys the view. When a CannonLockCell has no child view, one lock is removed from the
 * cannon child instead.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

// ReSharper disable CheckNamespace


public class OrdynaryCellView : BaseCellView
{
	private Dictionary<ICell, ICellView> _childs;

	public override void AddChild(ICell cellType, ICellView cellView)
	{
		if (_childs == null)
		{
			_childs = new Dictionary<ICell, ICellView>();
		}

		// Dictionary.Add throws if the same cell is added twice.
		_childs.Add(cellType, cellView);
		cellView.transform.parent = transform;
		cellView.transform.localPosition = new Vector3(0, 0, cellView.DeltaDepth);
	}

	public override void DestroyChild(ICell cell)
	{
		var child = GetChild(cell);
		if (child == null)
		{
			if (cell is CannonLockCell)
			{
				RemoveCannonLock();
			}
			else
			{
				Debug.LogWarning("Can't destroy not existing chield of type " + cell.GetType().Name);
			}
			return;
		}

		// Removing the child first keeps it out of the gum and bubble scans.
		_childs.Remove(cell);

		ProcessGums(child);
		ProcessLocks(child);

		child.Destroy();
	}

	private void RemoveCannonLock()
	{
		var cannonCell = GetChild(typeof(CannonCellView)) as CannonCellView;

		if (cannonCell == null)
		{
			Debug.LogError("Try to remove cannon lock in cell without cannon!");
			return;
		}

		cannonCell.RemoveOneLock();
	}

	private void ProcessGums(ICellView child)
	{
		if (!(child is GumCellView))
		{
			return;
		}

		// Example: destroying gum 0 activates and animates gum 1.
		int indexForOpen = (child as GumCellView).ChieldIndex + 1;

		foreach (ICellView childView in _childs.Values)
		{
			GumCellView gumCell = childView as GumCellView;
			if (gumCell != null && gumCell.ChieldIndex == indexForOpen)
			{
				gumCell.gameObject.SetActive(true);
				gumCell.animation.Play();
			}
		}
	}

	private void ProcessLocks(ICellView child)
	{
		if (!(child is BubbleCellView))
		{
			return;
		}

		int currentLifeIndex = (child as BubbleCellView).LifeIndex;

		// A bubble at life 1 reveals nothing; a bubble at life 3 reveals the one at life 2.
		if (currentLifeIndex <= 1)
		{
			return;
		}

		int nextLifeIndex = currentLifeIndex - 1;

		foreach (ICellView childView in _childs.Values)
		{
			BubbleCellView bubbleCell = childView as BubbleCellView;
			if (bubbleCell != null && bubbleCell.LifeIndex == nextLifeIndex)
			{
				bubbleCell.gameObject.SetActive(true);
			}
		}
	}

	public override ICellView GetChild(ICell cell)
	{
		return _childs == null || !_childs.ContainsKey(cell) ? null : _childs[cell];
	}

	public override ICellView GetChild(Type cellType)
	{
		if (_childs == null)
		{
			return null;
		}

		foreach (KeyValuePair<ICell, ICellView> kvp in _childs)
		{
			// Matches either the view type or the cell type, and the first match in enumeration
			// order wins.
			if (kvp.Value.GetType() == cellType
				|| kvp.Key.GetType() == cellType)
			{
				return kvp.Value;
			}
		}
		return null;
	}

	public BasketCellView GetBasket()
	{
		return transform.GetComponentInChildren<BasketCellView>();
	}
}
