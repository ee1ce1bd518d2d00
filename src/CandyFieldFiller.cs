/*
 * Builds the level's starting field from level metadata. InitFieldCells creates every cell and
 * queues one add-cells command. FillFieldWithCandies then places candies, retrying until the field
 * has a playable move. Each attempt is a Helper that writes candies straight into the field and
 * collects them into one add-candies command. Cells must exist first, since candy placement reads
 * their availability.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CandyFieldFiller {
	#region private static class Helper
	
	/// <summary>
	/// Runs one fill attempt, entirely in the constructor. Command carries every candy the attempt
	/// placed, keyed by index.
	/// </summary>
	private class Helper {
		#region public members
		
		public readonly AddCandiesCommand Command;

		#endregion
		
		#region private members
		
		private readonly Matrix2D<ICell> _cells;
		private readonly Matrix2D<ICandy> _candies;
		private readonly Dictionary<Index2D, ICandy> _candiesToAdd;
		/// <summary>
		/// Next index into the Slots presets; it advances once for each candy the random fill
		/// writes.
		/// </summary>
		private int _currentPresetIndex;
		private ILevelProvider _levelProvider;
		
		#endregion
		
		#region constructors
		
		public Helper (ICandyField field, ILevelProvider levelProvider, ActivatedBonuses bonuses)
		{
			_cells = field.Cells;
			_candies = field.Candies;
			_levelProvider = levelProvider;
			_candiesToAdd = new Dictionary<Index2D, ICandy> ();
			// The random fill's last argument is true only when the slots map is missing or placed
			// no candy.
			bool fillSlots = !FillFieldWithSlotsMap ();
			CandyFieldHelper.Fill (_cells, _candies, IsAvailable, 
			                       () => CandyColorHelper.GetRandomColor (),
			                       CandyColorHelper.GetRandomColor,
			                       (x, y, color) => WriteItem (x, y, color.Value), fillSlots);
			// Fruits go to spawn points picked by GetRandomSubList. The indexer overwrites any
			// candy already recorded at those indexes.
			if ( AppModel.LevelModel.Metadata.TotalIngredientsCount > 0 && FruitAllocationHelper.NeedToAllocateFruit(_levelProvider.LevelStats, AppModel.LevelModel.Metadata)) {
				foreach (Index2D spawn in DataUtils.GetRandomSubList(field.GetAwailableSpawnPointIndexes (), AppModel.LevelModel.Metadata.NumIngredientsOnScreen)) {
					_candiesToAdd [spawn] = FruitAllocationHelper.GetFruitToAllocate(levelProvider.LevelStats, AppModel.LevelModel.Metadata);
					field.Candies.SetItem (spawn, _candiesToAdd [spawn]);
				}
			}
			AddSpecialCanides (field, _candiesToAdd, bonuses.Jocker, bonuses.Cross, bonuses.Twist);
			Command = new AddCandiesCommand (_candiesToAdd);
		}

		#endregion
		
		#region private methods
		
		private bool FillFieldWithSlotsMap ()
		{
			// The map is read row first, as SlotsMap[y][x]. Only cells that IsAvailable accepts
			// are filled.
			if (AppModel.LevelModel.Metadata.SlotsMap == null || AppModel.LevelModel.Metadata.SlotsMap.Length == 0) {
				return false;
			}
			int filledCount = 0;
			for (int y = 0; y < FieldSettings.Height; y ++) {
				for (int x = 0; x < FieldSettings.Width; x ++) {
					var index = new Index2D (x, y);
					if (IsAvailable (_cells, _candies, index)) {
						var newCandy = CreateCandyFromSlotsMap (AppModel.LevelModel.Metadata.SlotsMap [y] [x]);
						if (newCandy != null) {
							_candies.SetItem (index, newCandy);
							_candiesToAdd.Add (index, newCandy);
							filledCount ++;
						}
					}
				}
			}
			return filledCount > 0;
		}

		/// <summary>
		/// A place is free when it is in range, its cell accepts candies, and no candy is there
		/// yet.
		/// </summary>
		private bool IsAvailable (Matrix2D<ICell> cells, Matrix2D<ICandy> candies, Index2D index)
		{
			return cells.Contains (index) && cells.GetItem (index).IsAvailableForCandy && candies.GetItem (index) == null;
		}

		private void WriteItem (int x, int y, CandyColors color)
		{
			// The n-th candy written uses Slots[n] while presets last; after that it gets an
			// ordinary candy of the given color.
			ICandy newCandy = CreateCandy (color, x, y, _currentPresetIndex++);
			_candies.SetItem (x, y, newCandy);		
			_candiesToAdd.Add (new Index2D(x, y), newCandy);
		}


		private ICandy CreateCandy (CandyColors color, int x, int y, int index)
		{
			if (AppModel.LevelModel.Metadata.Slots != null && index < AppModel.LevelModel.Metadata.Slots.Length) {
				return CreateCandyFromSlot (AppModel.LevelModel.Metadata.Slots[index]);
			}
			return new OrdynaryCandy (color);
		}
		
		private ICandy CreateCandyFromSlot (int slotValue)
		{
			// Values 10 to 15 mean a bomb whose color is the value minus 10, so 12 gives a bomb of
			// CandyColors value 2. Any other value is cast straight to a color.
			if (slotValue >= 10 && slotValue <= 15) {
				return CandyAllocationHelper.AllocateBomb(_levelProvider.LevelStats, AppModel.LevelModel.Metadata, (CandyColors)(slotValue - 10));
			}
			return new OrdynaryCandy ((CandyColors)slotValue);
		}

		private ICandy CreateCandyFromSlotsMap (SlotMetadata slotData)
		{
			var candyType = slotData.ItemType;
			switch (candyType) {
				case SlotsItmes.Candy:
					return new OrdynaryCandy (slotData.ItemColor);
				case SlotsItmes.Bomb:
					// The start counters raised in this switch are LevelStats fields, and
					// FillFieldWithCandies restores those fields before each retry.
					_levelProvider.LevelStats.StartBombsCount ++;
					return CandyAllocationHelper.AllocateBomb (_levelProvider.LevelStats, AppModel.LevelModel.Metadata, slotData.ItemColor);
				case SlotsItmes.TwistVertical:
					return new TwistCandy (slotData.ItemColor, Disposition.Vertical);
				case SlotsItmes.TwistHorisontal:
					return new TwistCandy (slotData.ItemColor, Disposition.Horisontal);
				case SlotsItmes.Cross:
					return new CrossCandy (slotData.ItemColor);
				case SlotsItmes.Bee:
					return new BeeCandy (slotData.ItemColor);
				case SlotsItmes.Fruits:
					return slotData.SubitemIndex == 0 ? CandyAllocationHelper.AllocateBlackberryFruit (_levelProvider.LevelStats) : CandyAllocationHelper.AllocateWatermelonFruit (_levelProvider.LevelStats);
				case SlotsItmes.Jocker:
					return new JockerCandy ();
				case SlotsItmes.Trash:
					_levelProvider.LevelStats.StartBowsCount ++;
					return CandyAllocationHelper.AllocateBow (_levelProvider.LevelStats);			
				case SlotsItmes.FillerWell:
					_levelProvider.LevelStats.StartFillerWellsCount ++;
					return CandyAllocationHelper.AllocateFillerWell (_levelProvider.LevelStats, AppModel.LevelModel.Metadata, slotData.ItemColor);
				case SlotsItmes.Clamber:
					_levelProvider.LevelStats.StartClambersCount ++;
					return CandyAllocationHelper.AllocateClamber (_levelProvider.LevelStats, AppModel.LevelModel.Metadata,slotData.ItemColor);
				case SlotsItmes.Uncolored:
					return CandyAllocationHelper.AllocateUncoloredCandy (_levelProvider.LevelStats);
				// Unlisted item types give null, which leaves the cell for the random fill.
				default:
					break;
			}
			return null;
		}
		
		private void AddSpecialCanides (ICandyField field, Dictionary<Index2D, ICandy> candiesToAdd, bool jocker, bool cross, bool twist)
		{
			// Candidates are only OrdynaryCandy entries in cells not locked for actions.
			var tempList = new List<Index2D> ();
			
			foreach (var pair in candiesToAdd) {
				if (pair.Value is OrdynaryCandy && !field.Cells.GetItem(pair.Key).IsLockedForActions) {
					tempList.Add (pair.Key);
				}
			}
			
			// Each bonus is skipped when no candidate is left. Cross and twist keep the replaced
			// candy's color, and twist orientation is random.
			if (jocker && tempList.Count > 0) {
				var index = tempList.ExtractRandomItem ();
				candiesToAdd [index] = new JockerCandy ();
				field.Candies.SetItem(index, candiesToAdd [index]);
			}
			
			if (cross && tempList.Count > 0) {
				var index = tempList.ExtractRandomItem ();
				var color = (candiesToAdd [index] as OrdynaryCandy).Color;
				candiesToAdd [index] = new CrossCandy (color);
				field.Candies.SetItem(index, candiesToAdd [index]);
			}
			
			if (twist && tempList.Count > 0) {
				var index = tempList.ExtractRandomItem ();
				var color = (candiesToAdd [index] as OrdynaryCandy).Color;
				candiesToAdd [index] = new TwistCandy (color, Random.value >= 0.5f ? Disposition.Horisontal : Disposition.Vertical);
				field.Candies.SetItem(index, candiesToAdd [index]);
			}
		}

		#endregion
	}

	#endregion
	
	#region public consts
	
	public const int CheckCombinationsMaxIterations = 1000;
	
	#endregion
	
	#region public static methods
	
	public static void FillFieldWithCandies (ICandyField field, ILevelProvider levelProvider)
	{
		Helper iterationHelper = null;
		int currentIteration;
		// The counters that an attempt raises are put back before each retry, so only the kept
		// attempt counts.
		var statsFields = typeof(LevelStats).GetFields ();
		var statsBefore = System.Array.ConvertAll (statsFields, field => field.GetValue (levelProvider.LevelStats));
		// Makes at most 1001 attempts. Each retry clears every candy but keeps the cells.
		for (currentIteration = 0; currentIteration <= CheckCombinationsMaxIterations; currentIteration ++) {
			if (currentIteration > 0) {
				field.Candies.ForEach ((x, y, candy) => {
					field.Candies.SetItem (x, y, null);
				});
				for (int i = 0; i < statsFields.Length; i ++) {
					statsFields [i].SetValue (levelProvider.LevelStats, statsBefore [i]);
				}
			}
			iterationHelper = new Helper (field, levelProvider, AppModel.LevelModel.Bonuses);
			// If no attempt finds a move, the loop runs out and the last attempt is kept anyway.
			if (CandyFieldCombinations.CheckCobinationsExists (field)) {
				break;
			}
		}
		// currentIteration is the index of the kept attempt, or 1001 when none found a move, so
		// the warning starts from the third attempt.
		if (currentIteration > 1) {
			Debug.LogWarning ("Field builded in " + currentIteration + " iterations!");
		}
		CommandsQueue.Instance.Push (iterationHelper.Command);
	}

	public static void InitFieldCells (ICandyField field)
	{
		field.Cells.ForEach ((x, y, item) => InitCellByIndex (field, x, y));
		PushAddCellsCommand (field);
	}

	#endregion

	#region private static methods

	private static void InitCellByIndex (ICandyField field, int x, int y)
	{
		// Metadata is read row first, as CellsMap[y][x].
		var meta = AppModel.LevelModel.Metadata.CellsMap [y] [x];
		ICell cell = meta.IsCellExists ? (ICell)new FreeCell (meta) : new BlockedCell ();
		if (meta.IsCellExists) {
			if (meta.IsJelly) {
				cell.AddChild (new JellyCell ());
			}
			if (meta.IsJellyStar) {
				cell.AddChild (new StarJellyCell ());
			}
			if (meta.IsCellLocker) {
				cell.AddChild (new LockedCell (1));
			}
			if (meta.IsCellLocker2) {
				cell.AddChild (new LockedCell (2));
			}
			if (meta.IsCellLocker3) {
				cell.AddChild (new LockedCell (3));
			}
			if (meta.IsIce) {
				cell.AddChild (new IceCell ());	
			}
			// Plain IsGum means level 4. The flags are independent, so one cell can get several
			// children.
			if (meta.IsGum) {
				cell.AddChild (new GumCell (4));	
			}
			if (meta.IsGum3) {
				cell.AddChild (new GumCell (3));	
			}
			if (meta.IsGum2) {
				cell.AddChild (new GumCell (2));	
			}
			if (meta.IsGum1) {
				cell.AddChild (new GumCell (1));	
			}
			// Filler and popcorn flags also raise level-wide counters on AppModel.LevelModel, and
			// nothing here resets them.
			if (meta.IsFiller) {
				AppModel.LevelModel.FillersOnFieldCount ++;
				cell.AddChild (new FillerCell (1));	
			}
			if (meta.IsFiller2) {
				AppModel.LevelModel.Fillers2OnFieldCount ++;
				cell.AddChild (new FillerCell (2));	
			}
			if (meta.IsFiller3) {
				AppModel.LevelModel.Fillers3OnFieldCount ++;
				cell.AddChild (new FillerCell (3));	
			}
			if (meta.IsPopcorn) {
				AppModel.LevelModel.PopcornsOnFieldCount ++;
				cell.AddChild (new PopcornCell ());	
			}
			if (meta.IsPopcornPecs) {
				cell.AddChild (new PopcornPecsCell ());	
			}
			if (meta.IsCrystal) {
				// Crystal color comes from CandyColorHelper, so used colors must be set up before
				// cells are built.
				cell.AddChild (new CrystalCell (CandyColorHelper.GetRandomColor ()));	
			}
			if (meta.IsCannon) {
				cell.AddChild (new CannonCell (meta.CannonLockStage));
			}
			if (meta.IsPortalIn) {
				(cell as FreeCell).InitPortalIn (AppModel.LevelModel.Metadata.GetPortalExit (new Index2D (x, y)));
			}
			if (meta.IsPortalOut) {
				(cell as FreeCell).InitPortalOut (AppModel.LevelModel.Metadata.GetPortalEnter (new Index2D (x, y)));
			}
		}
		field.Cells.SetItem (x, y, cell);
	}

	private static void PushAddCellsCommand (ICandyField field)
	{
		var command = new AddCellsCommand ();
		// One command carries every cell, blocked ones included.
		field.Cells.ForEach ((x, y, cell) => {
			command.Add (new Index2D (x, y), cell);
		});
		CommandsQueue.Instance.Push (command);
	}

	#endregion
}
