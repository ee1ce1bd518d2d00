/*
 * Keeps the field's two grids, candies and cells, both FieldSettings.Width by
 * FieldSettings.Height, and answers position queries over them. Spawn point and portal-entry lists
 * are built from the cells on first request and then kept, so the cells must be in place before
 * those calls. The activated special candy set is rebuilt only when CurrentProcessingStateIndex
 * has changed or an activation has marked it stale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CandyField : ICandyField {
	public const int F_Width = FieldSettings.Width, F_Height = FieldSettings.Height;

	#region private  members

	private readonly Matrix2D<ICandy> _candies = new Matrix2D<ICandy> (FieldSettings.Width, FieldSettings.Height, default (Index2D));
	private readonly Matrix2D<ICell> _cells = new Matrix2D<ICell> (FieldSettings.Width, FieldSettings.Height, default (Index2D));
	private Dictionary<int, List<Index2D>> _spawnPointsByRow;
	private List<Index2D> _portalEnters;
	private HashSet<Index2D> _activatedSpecialCandiesCash = new HashSet<Index2D> ();
	/// <summary>
	/// Processing state index the activated set was last built for; -1 marks the set stale.
	/// </summary>
	private int _lastCashFieldStateIndex = -1;

	private readonly List<SpawnSpecialCandyInfo> _spawnCandyQueue = new List<SpawnSpecialCandyInfo> ();

	private readonly Dictionary<Type, List<Index2D>> _cellsByTypeCash = new Dictionary<Type, List<Index2D>> ();

	#endregion

	#region public property members

	public Matrix2D<ICandy> Candies {
		get {
			return _candies;
		}
	}

	public Matrix2D<ICell> Cells {
		get {
			return _cells;
		}
	}

	public HashSet<Index2D> ActivatedSpecialCandies {
		get {
			// While the state index is unchanged the stored set is reused. On a rebuild the old
			// stored set is cleared before the new one replaces it, so a set returned earlier
			// comes back empty.
			if (_lastCashFieldStateIndex == CurrentProcessingStateIndex) {
				return _activatedSpecialCandiesCash;
			}
			_activatedSpecialCandiesCash.Clear ();
			HashSet<Index2D> result = new HashSet<Index2D> ();
			for (int i = 0; i < FieldSettings.Width; i++) {
				for (int j = 0; j < FieldSettings.Height; j++) {
					ICandy candy = _candies.GetItem (i, j);
					if (candy is ISpecialCandy && (candy as ISpecialCandy).IsActivated) {
						result.Add (new Index2D (i, j));
					}
				}
			}
			_lastCashFieldStateIndex = CurrentProcessingStateIndex;
			_activatedSpecialCandiesCash = result;
			return result;
		}
	}

	public bool ActivateCandyAtIndex (Index2D index, bool isUserAction = false)
	{
		var special = _candies.GetItem (index) as ISpecialCandy;
		if (special != null) {
			// An activation changes what counts as activated, so the stored set is marked stale
			// even when the state index stays the same.
			_lastCashFieldStateIndex = -1;
			special.Activate (isUserAction);
		}
		else {
			Debug.LogError ("Not special candy activation at index " + index);
		}
		return special != null;
	}

	/// <summary>
	/// How many times the currentstate is processed. Used to deternmine if anything has changed in 
	/// model during state processing.
	/// </summary>
	/// <value>The current processing state index.</value>
	public int CurrentProcessingStateIndex { get; set; }

	public List<SpawnSpecialCandyInfo> SpawnCandyQueue {
		get {
			return _spawnCandyQueue;
		}
	}

	#endregion

	#region public methods

	/// <summary>
	/// Built once, on the first call. The key is the first (x) index from 0 to Width-1, and each
	/// list runs from the highest second index down. A value outside that range throws
	/// KeyNotFoundException, and later cell changes are never picked up.
	/// </summary>
	public List<Index2D> SpawnPointsInRow (int row)
	{
		if (_spawnPointsByRow == null) {
			_spawnPointsByRow = new Dictionary<int, List<Index2D>> ();
			for (int i = 0; i < _cells.Width; i ++) {
				var pointsInRow = new List<Index2D> ();
				for (int j = _cells.Height - 1; j >= 0; j --) {
					ICell cell = _cells.GetItem (i, j);
					if (cell is FreeCell && (cell as FreeCell).IsSpawnPoint) {
						pointsInRow.Add (new Index2D (i, j));
					}
				}
				_spawnPointsByRow.Add (i, pointsInRow);
			}
		}
		return _spawnPointsByRow [row];
	}

	/// <summary>
	/// Scanned once; every later call returns the same list instance.
	/// </summary>
	public List<Index2D> PortalEnters ()
	{
		if (_portalEnters == null) {
			_portalEnters = new List<Index2D> ();
			_cells.ForEach ((x, y, cell) => {
				if (cell is FreeCell && (cell as FreeCell).IsPortalIn) {
					_portalEnters.Add (new Index2D (x, y));
				}
			});
		}
		return _portalEnters;
	}

	/// <summary>
	/// Rebuilt on each call, so it reflects current IsAvailableForCandy values.
	/// </summary>
	public List<Index2D> GetAwailableSpawnPointIndexes ()
	{
		var spawnPoints = new List<Index2D> ();
		Cells.ForEach ((x, y, cell) => {
			if (cell is FreeCell && (cell as FreeCell).IsSpawnPoint && cell.IsAvailableForCandy) {
				spawnPoints.Add (new Index2D (x, y));
			}
		});
		return spawnPoints;
	}

	private List<Index2D> AllCellsByTypeInternal (Type cellType)
	{
		var result = new List<Index2D> ();
		Cells.ForEach ((x, y, cell) => {
			if (cell.FindChild (cellType) != null) {
				result.Add (new Index2D (x, y));
			}
		});
		return result;
	}

	/// <summary>
	/// With cash set, the first result for a type is stored, and that same list is returned later
	/// without a rescan. A cell counts when FindChild returns non-null for the type.
	/// </summary>
	public List<Index2D> AllCellsByType (Type cellType, bool cash = false)
	{
		if (cash && _cellsByTypeCash.ContainsKey (cellType)) {
			return _cellsByTypeCash [cellType];
		}
		var allCells = AllCellsByTypeInternal (cellType);
		if (cash) {
			_cellsByTypeCash.Add (cellType, allCells);
		}
		return allCells;
	}

	#endregion
}
