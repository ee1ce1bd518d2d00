/*
 * Holds one priced purchase: its ItemType, parsed from a type string in the constructor, and a
 * table from item count to price. An unrecognised type string leaves Type at its default,
 * Inventory.
 */
using System.Collections.Generic;

public class PriceMeta
{
	public enum ItemType
	{
		Inventory,
		Lifes,
		Action,
		BonusMoves
	}
	
    public readonly ItemType Type;
    public readonly Dictionary<int, int> ItemsPrices = new Dictionary<int, int>();

    public PriceMeta(string type)
    {
        switch (type)
        {
            case "item":
                Type = ItemType.Inventory;
                break;
            case "bonus_moves":
                Type = ItemType.BonusMoves;
                break;
            case "life":
                Type = ItemType.Lifes;
                break;
            case "action":
                Type = ItemType.Action;
                break;
        }
    }
}
