/*
 * DynamoDB record of a user's bonus lives keyed by userId; isInifinityLives is true at 999 or
 * more.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("buttons_userItems_fb")]
public class UserItemsBook
{
	[DynamoDBHashKey]	public string userId { get; set; }
	[DynamoDBProperty]	public int bonusLives { get; set; }
	
	public bool isInifinityLives()
	{
		return bonusLives >= 999;
	}
}
