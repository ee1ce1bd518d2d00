/// <summary>
/// Plain data holders for the gameplay tuning that GameplaySettingsProvider gets from
/// JSONToGameplaySettings: score factors and per-item score values, bee counts, bonus-resource time
/// and move values in regular and ADS variants, and one gameplay flag. The classes carry no logic.
/// Every field is public and is set from outside.
/// </summary>
public class GameplaySettingsMetadata
{
	public ScoresMetadata Scores;
	
	public BeesMetadata Bee;

	public BonusResourcesMetadata BonusResources;

	public GameplayMetadata Gameplay;
}

public class ScoresMetadata
{
	public float Match3PerCandyFactor;
	public float Match4PerCandyFactor;
	public float Match5PlusPerCandyFactor;
	public int BaseRemoveRegularCandyScore;
	public float AuthoMatchesBounsFactorPerMatch;
	public float TargetItemsScoreFactor;
	public int EndGameBonusTwist;

	public int FruitCollected;
	public int JellyRemoved;
	public int LockStageRemoved;
	public int WallStageRemoved;
	public int CannonLockStageRemoved;
	public int PopcornRemoved;
	public int IceRemoved;
	public int FillerSpawned;
	public int TwistRemoved;
	public int CrossRemoved;
	public int JockerRemoved;
	public int BeeRemoved;
	public int ClamberRemoved;
	public int BombRemoved;
	public int BowRemoved;
	public int FillerWellRemoved;
}

public class BeesMetadata
{
	public int HiveBoosterBeesCount;
	public int BeeJockerCombinationBeesCount;
	public int BeeBeeCombinationBeesCount;
}

public class BonusResourcesMetadata
{
	public int ContinueGameBonusTime;
	public int ContinueGameBonusMoves;

	public int ADSContinueGameBonusTime;
	public int ADSContinueGameBonusMoves;
}

public class GameplayMetadata
{
	public bool ShopBonusLifesAvalilable;
}
