/*
 * Turns a level's JSON text into LevelMetadata. GetLevel decodes the JSON into a Hashtable and
 * fills a field for each known key, using small helpers for arrays, grids, portals and items. Each
 * number in the tile map becomes a CellMetadata, a bit set whose bit positions are named in
 * CellTypesBinary and tested by its properties.
 */
using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// Wraps a tile-map number whose set bits mark cell features; bit positions come from
/// CellTypesBinary.
/// </summary>
public struct CellMetadata {
	private int _binaryData;

	public CellMetadata(int binaryData) {
		_binaryData = binaryData;
	}

	/// <summary>
	/// Takes a bit position, not a mask: CellIs(CellTypesBinary.JELLY1) tests bit 2.
	/// </summary>
	public bool CellIs(int cellBit) {
		return BitIsOne(cellBit);
	}

	private bool BitIsOne(int bitNumber) {
		// Shifts the bit down to position 0 and masks it. For example, 36 (binary 100100) has bits
		// 2 and 5 set, so IsJelly and IsIce are true.
		return ((_binaryData >> bitNumber) & 1) == 1;
	}

	/// <summary>
	/// Compares the whole value with EMPTY (0) rather than testing a bit, so any set bit means the
	/// cell exists.
	/// </summary>
	public bool IsCellExists { get { return _binaryData != CellTypesBinary.EMPTY; } }

	public bool IsSpawnPoint { get { return BitIsOne(CellTypesBinary.ENTRY); } }

	public bool IsJelly { get { return BitIsOne(CellTypesBinary.JELLY1); } }

	public bool IsJellyStar { get { return BitIsOne(CellTypesBinary.JELLY2); } }

	public bool IsIngredientOut { get { return BitIsOne(CellTypesBinary.INGREDIENT_OUT); } }

	public bool IsCellLocker { get { return BitIsOne(CellTypesBinary.LOCK); } }

	public bool IsCellLocker2 { get { return BitIsOne(CellTypesBinary.LOCK2); } }

	public bool IsCellLocker3 { get { return BitIsOne(CellTypesBinary.LOCK3); } }

	public bool IsIce { get { return BitIsOne(CellTypesBinary.CREAM); } }

	public bool IsDoubleIce { get { return BitIsOne(CellTypesBinary.CREAM2); } }

	public bool IsGum { get { return BitIsOne(CellTypesBinary.GUM4); } }

    public bool IsGum3 { get { return BitIsOne(CellTypesBinary.GUM3); } }

    public bool IsGum2 { get { return BitIsOne(CellTypesBinary.GUM2); } }

    public bool IsGum1 { get { return BitIsOne(CellTypesBinary.GUM1); } }

    public bool IsPopcorn { get { return BitIsOne(CellTypesBinary.POPCORN); } }

    public bool IsPopcornPecs { get { return BitIsOne(CellTypesBinary.POPCORN_FACTORY); } }

	public bool IsPortalIn { get { return BitIsOne(CellTypesBinary.TELEPORT_IN); } }

	public bool IsPortalOut { get { return BitIsOne(CellTypesBinary.TELEPORT_OUT); } }

	public bool IsCrystal { get { return BitIsOne(CellTypesBinary.PAINT); } }

	/// <summary>
	/// True when any of bits 17 to 20 is set.
	/// </summary>
	public bool IsCannon { get { return BitIsOne(CellTypesBinary.CANNON) || BitIsOne(CellTypesBinary.CANNON_LOCK_1) || BitIsOne(CellTypesBinary.CANNON_LOCK_2) || BitIsOne(CellTypesBinary.CANNON_LOCK_3); } }

	public bool IsFiller { get { return BitIsOne(CellTypesBinary.FILLER); } }

	public bool IsFiller2 { get { return BitIsOne(CellTypesBinary.FILLER_2); } }

	public bool IsFiller3 { get { return BitIsOne(CellTypesBinary.FILLER_3); } }

	public bool IsClamberSpawn { get { return BitIsOne(CellTypesBinary.CLAMBER_SPAWN_POINT); } }

	/// <summary>
	/// Checks bits 20 down to 17 and returns the stage of the highest one set (3, 2, 1 or 0), or -1
	/// when none is set. With bits 17 and 19 set the result is 2.
	/// </summary>
	public int CannonLockStage {
		get {
			if (BitIsOne(20)) return 3;
			if (BitIsOne(19)) return 2;
			if (BitIsOne(18)) return 1;
			if (BitIsOne(17)) return 0;
			return -1;
		}
	}
}

/// <summary>
/// Apart from NONE and EMPTY, each constant is a bit position in CellMetadata's int. All positions
/// lie between 1 and 29, inside an int's 31 non-sign bits.
/// </summary>
public class CellTypesBinary {
	public const int NONE = -1;
	public const int EMPTY = 0;
	public const int NORMAL = 1;
	public const int JELLY1 = 2;
	public const int JELLY2 = 3;
	public const int ENTRY = 4;
	public const int CREAM = 5;
	public const int CREAM2 = 6;
	public const int LOCK = 7;
    public const int LOCK2 = 28;
    public const int LOCK3 = 29;
    public const int FUDGE = 8;
	public const int INGREDIENT_OUT = 9;
	public const int TELEPORT = 10;
	public const int TELEPORT_IN = 11;
	public const int TELEPORT_OUT = 12;
	public const int POPCORN = 13;
	public const int POPCORN_FACTORY = 14;
	public const int GUM4 = 15;
    public const int GUM3 = 25;
    public const int GUM2 = 26;
    public const int GUM1 = 27;
    public const int PAINT = 16;
	public const int CANNON = 17;
	public const int CANNON_LOCK_1 = 18;
	public const int CANNON_LOCK_2 = 19;
	public const int CANNON_LOCK_3 = 20;
	public const int FILLER = 21;
	public const int FILLER_2 = 22;
	public const int FILLER_3 = 23;
	public const int CLAMBER_SPAWN_POINT = 24;

}

public static class JSONToLevel {
	/// <summary>
	/// Difficulty and BuyResourceTimes get defaults before the loop, so JSON keys can override them
	/// and fields whose keys are absent keep their defaults.
	/// </summary>
	public static LevelMetadata GetLevel(string json) {
        LevelMetadata level = new LevelMetadata();
		level.Difficulty = LevelDifficulty.Normal;
		level.BuyResourceTimes = 1;

		// The cast requires the decoded root to be a Hashtable; any other root throws.
		Hashtable table = (Hashtable)JSON.JsonDecode(json);

		foreach (var key in table.Keys)
		{
			var value = table[key];

			// Null values and empty arrays are skipped, so the matching field keeps its default
			// instead of becoming an empty array.
			if (value == null) 
				continue;
			if (value is ArrayList && ((ArrayList)value).Count == 0)
				continue;

			switch (key.ToString())
			{
                case "spawnElementsMode":
                    // The number is cast to the enum with no range check, so any integer is
                    // accepted.
                    level.SpawnElementsMode = (SpawnElementsMode) int.Parse(table[key].ToString());
                    break;
                case "forceLevelPolicy":
                    level.ForceLevelPolicy = table[key].ToString();
                    break;
                case "hardPolicyLooses":
                    level.HardPolicyLooses = int.Parse(table[key].ToString());
                    break;
                case "neytralPolicyLooses":
                    level.NeytralPolicyLooses = int.Parse(table[key].ToString());
                    break;
                case "easyPolicyLooses":
                    level.EasyPolicyLooses = int.Parse(table[key].ToString());
                    break;
                case "moveLimit":
                    level.MoveLimit = int.Parse(table[key].ToString());
					break;
				case "timeLimit":
					level.TimeLimit = int.Parse(table[key].ToString());
					break;
                case "_itemsToOrder":
                    level.ItemsToOrder = ParseItems((ArrayList)table[key]);
                    break;
				case "bonusTimeCountLimit":
					level.BonusTimeCountLimit = int.Parse(table[key].ToString());
					break;
				case "bonusTimeMinCount":
					level.BonusTimeMinimumCount = int.Parse(table[key].ToString());
					break;
				case "bonusTimeSpawnLimit":
					level.BonusTimeSpawnLimit = int.Parse(table[key].ToString());
					break;
				case "bowTimeCountLimit":
					level.BowTimeCountLimit = int.Parse(table[key].ToString());
					break;
				case "bowTimeMinCount":
					level.BowTimeMinimumCount = int.Parse(table[key].ToString());
					break;
				case "bowTimeSpawnLimit":
					level.BowTimeSpawnLimit = int.Parse(table[key].ToString());
					break;
				case "bombTimeCountLimit":
					level.BombTimeCountLimit = int.Parse(table[key].ToString());
					break;
				case "bombTimeMinCount":
					level.BombTimeMinimumCount = int.Parse(table[key].ToString());
					break;
				case "bombTimeSpawnLimit":
					level.BombTimeSpawnLimit = int.Parse(table[key].ToString());
					break;
				case "bombTimer":
					level.BombTimer = int.Parse(table[key].ToString());
					break;
				case "fillerWellsCountLimit":
					level.FillerWellCountLimit = int.Parse(table[key].ToString());
					break;
				case "fillerWellsMinCount":
					level.FillerWellMinimumCount = int.Parse(table[key].ToString());
					break;
				case "fillerWellsSpawnLimit":
					level.FillerWellSpawnLimit = int.Parse(table[key].ToString());
					break;
				case "fillerWellsLevelSpawnLimit":
					level.FillerWellSpawnLimitPerLevel = int.Parse(table[key].ToString());
					break;
				case "clambersCountLimit":
					level.ClambersCountLimit = int.Parse(table[key].ToString());
					break;
				case "clambersMinCount":
					level.ClambersMinimumCount = int.Parse(table[key].ToString());
					break;
				case "clambersSpawnLimit":
					level.ClambersSpawnLimit = int.Parse(table[key].ToString());
					break;
				case "clambersMovesLoosing":
					level.ClambersMovesLoosing = int.Parse(table[key].ToString());
					break;
				case "colours":
                    level.Colours = ParseIntArray((ArrayList)table[key]);
					break;
				case "spawnUncoloredCandies":
                    // Any non-zero number counts as true.
                    level.UncoloredCandiesSpawn = int.Parse(table[key].ToString()) != 0;
					break;
				case "gameModeName":
					// Names must match exactly, including case and spaces; any other name gives
					// GameMode.Universal.
					switch (table[key].ToString())
					{
						case "Classic moves":
							level.GameMode = GameMode.Classic;
							break;
						case "Drop down":
							level.GameMode = GameMode.DropDown;
							break;
						case "Light up":
							level.GameMode = GameMode.LightUp;
							break;
						case "Order":
							level.GameMode = GameMode.Order;
							break;
						default:
							level.GameMode = GameMode.Universal;
							break;
					}
					break;
				case "difficulty":
					level.Difficulty = (LevelDifficulty)int.Parse(table[key].ToString());
					break;
				case "buyResourceTimes":
					level.BuyResourceTimes = int.Parse(table[key].ToString());
					break;
				case "id":
					level.Id = table[key].ToString();
					break;
				case "ingredients":
                    level.Ingredients = ParseIntArray((ArrayList)table[key]);
					break;
				case "ingredientSpawnDensity":
					level.IngredientSpawnDensity = int.Parse(table[key].ToString());
					break;
				case "numIngredientsOnScreen":
					level.NumIngredientsOnScreen = int.Parse(table[key].ToString());
					break;
				case "ingredientMinCount":
					level.IngredientMinimumCountOnScreen = int.Parse(table[key].ToString());
					break;
				case "lightUpItems":
                    level.LightUpItems = ParseItems((ArrayList)table[key]);
					break;
				case "portals":
                    level.Portals = ParsePortal((ArrayList)table[key]);
					break;
				case "scoreTargets":
                    level.ScoreTargets = ParseIntArray((ArrayList)table[key]);
					break;
				case "slots":
                    level.Slots = ParseIntArray((ArrayList)table[key]);
					break;
				case "slotsMap":
					level.SlotsMap = ParseSlotsArray2((ArrayList)table[key]);
					break;
				case "tileMap":
					level.CellsMap = ParseCellArray2((ArrayList)table[key]); 
					break;
				default:
					// Unknown keys are logged and skipped rather than stopping the parse.
					Debug.LogWarning("Unsupported parameter: " + key);
					break;
			}
		}

		return level;
	}

	/// <summary>
	/// Each element is turned to text and parsed, so text that is not an integer throws
	/// FormatException.
	/// </summary>
	private static int[] ParseIntArray(ArrayList array) {
		var res = new int[array.Count];
		for (var i=0; i<array.Count; i++) {
			res[i] = int.Parse(array[i].ToString());
		}
		return res;
	}

	/// <summary>
	/// Builds a jagged grid row by row, so rows can differ in length. [[0,36]] gives one row
	/// holding a non-existent cell and a jelly-and-ice cell.
	/// </summary>
	private static CellMetadata[][] ParseCellArray2(ArrayList array) {
		var res = new CellMetadata[array.Count][];
		for (var i=0; i<array.Count; i++) {
			res[i] = Array.ConvertAll(ParseIntArray((ArrayList)array[i]), value => new CellMetadata(value));
		}
		return res;
	}

	/// <summary>
	/// Same row-by-row conversion as the cell grid, giving SlotMetadata values.
	/// </summary>
	private static SlotMetadata[][] ParseSlotsArray2(ArrayList array) {
		var res = new SlotMetadata[array.Count][];
		for (var i=0; i<array.Count; i++) {
			res[i] = Array.ConvertAll(ParseIntArray((ArrayList)array[i]), value => new SlotMetadata(value));
		}
		return res;
	}

	/// <summary>
	/// Each entry must be an array whose first two elements are number arrays. [[[1,2],[3,4]]]
	/// gives one PortalMetadata built from {1,2} and {3,4}.
	/// </summary>
	private static PortalMetadata[] ParsePortal(ArrayList array) {
		var res = new PortalMetadata[array.Count];
		for (var i=0; i<array.Count; i++) {
			res[i] = new PortalMetadata(ParseIntArray((ArrayList)((ArrayList)array[i])[0]), ParseIntArray((ArrayList)((ArrayList)array[i])[1]));
		}
		return res;
	}

	/// <summary>
	/// Each element must be a Hashtable; anything else makes the cast throw.
	/// </summary>
	private static ItemMetadata[] ParseItems(ArrayList array) {
		var result = new ItemMetadata[array.Count];
		for (var i = 0; i < array.Count; i++)
		{
			result[i] = ParseItem((Hashtable)array[i]);
		}
		return result;
	}

    /// <summary>
    /// Reads "item" into Id and "quantity" into Quantity; other keys are logged and ignored, and
    /// missing keys leave the defaults.
    /// </summary>
    private static ItemMetadata ParseItem(Hashtable table)
    {
        var result = new ItemMetadata();
        foreach (var key in table.Keys)
        {
            switch(key.ToString())
            {
                case "item":
                    result.Id = int.Parse(table[key].ToString());
                    break;
                case "quantity":
                    result.Quantity = int.Parse(table[key].ToString());
                    break;
                default:
                        Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!! " + key);
                    break;
            }
        }
        return result;
    }
}
