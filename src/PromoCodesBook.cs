/*
 * Maps a promo code record to a DynamoDB table keyed by promoId and turns its fields into usable
 * values. GetEndDate reads endDate as three dot-separated integers passed to DateTime as year,
 * month and day, and treats anything it cannot read as having no end. GetAwards collects only the
 * money, bonus and booster counts above zero into AwardMeta entries.
 */
using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("buttons_promo")]
public class PromoCodesBook
{
	[DynamoDBHashKey]	public string promoId { get; set; }
	[DynamoDBProperty]	public string endDate { get; set; }
	[DynamoDBProperty]	public int autodelete { get; set; }
	
	public int bonusLives { get; set; }
	[DynamoDBProperty]	public int unlockLevelsTo { get; set; }
	[DynamoDBProperty]	public int money { get; set; }
	
	[DynamoDBProperty]	public int bonus1 { get; set; }
	[DynamoDBProperty]	public int bonus2 { get; set; }
	[DynamoDBProperty]	public int bonus3 { get; set; }
	
	[DynamoDBProperty]	public int booster3 { get; set; }
	[DynamoDBProperty]	public int booster4 { get; set; }
	[DynamoDBProperty]	public int booster7 { get; set; }
	
	[DynamoDBProperty]	public int disableAD { get; set; }
	
	/// <summary>
	/// Any nonzero value counts as set, so 1 and -1 both return true.
	/// </summary>
	public bool IsAutodeleteBook()
	{
		return (autodelete != 0);
	}
	
	/// <summary>
	/// Parts are read in year, month, day order: "Y.M.D" gives new DateTime(Y, M, D).
	/// </summary>
	public DateTime GetEndDate()
	{
		if (!string.IsNullOrEmpty(this.endDate))
		{
			string[] dateArray = this.endDate.Split('.');
			
			if (dateArray.Length == 3)
			{
				// int.Parse on a non-number, or an out-of-range month or day such as 13, throws
				// here and falls through to MaxValue.
				try
				{
					return new DateTime(int.Parse(dateArray[0]), int.Parse(dateArray[1]), int.Parse(dateArray[2]));
				}
				catch { }
			}
		}
		
		// An empty, null or wrongly shaped endDate yields MaxValue, so comparisons against it
		// never treat the code as ended.
		return DateTime.MaxValue;
	}
	
	/// <summary>
	/// Awards follow a fixed order (money, bonus1-3, booster3, 4 and 7), and zero or negative
	/// counts are skipped, so an all-zero record returns an empty list.
	/// </summary>
	public List<AwardMeta> GetAwards()
	{
		var result = new List<AwardMeta>();

		if (money > 0) result.Add(new AwardMeta("money", money, false));
		
		if (bonus1 > 0) result.Add(new AwardMeta("bonus1", bonus1, false));
		if (bonus2 > 0) result.Add(new AwardMeta("bonus2", bonus2, false));
		if (bonus3 > 0) result.Add(new AwardMeta("bonus3", bonus3, false));
		
		if (booster3 > 0) result.Add(new AwardMeta("booster3", booster3, false));
		if (booster4 > 0) result.Add(new AwardMeta("booster4", booster4, false));
		if (booster7 > 0) result.Add(new AwardMeta("booster7", booster7, false));
		
		return result;
	}


}
