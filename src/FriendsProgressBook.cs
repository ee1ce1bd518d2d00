using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// Table entry for one friend level result, keyed by friendId and levelId.
/// </summary>
[DynamoDBTable("buttons_friendsProgress_fb")]
public class FriendsProgressBook
{
	[DynamoDBHashKey]	public string friendId { get; set; }
	[DynamoDBRangeKey]	public int levelId { get; set; }
	[DynamoDBProperty]	public int score { get; set; }
	[DynamoDBProperty]	public int starsCount { get; set; }

	public override string ToString()
	{
		return string.Format("[{0}:{1}:{2}:{3}]", friendId, levelId, score, starsCount);
	}
}
