/*
 * On Awake, sets the UIGrid cell width when IsHorizontal is set and the cell height otherwise,
 * using CellsLength at the current resolution index.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridConfigure : MonoBehaviour
{
	public bool IsHorizontal;
	public List<int> CellsLength = new List<int> { 0, 0, 0, 0, 0 };

	private void Awake()
	{
		if (IsHorizontal)
		{
			GetComponent<UIGrid>().cellWidth = CellsLength[GUIResolution.ResolutionIndex];
		}
		else
		{
			GetComponent<UIGrid>().cellHeight = CellsLength[GUIResolution.ResolutionIndex];
		}
	}
}
