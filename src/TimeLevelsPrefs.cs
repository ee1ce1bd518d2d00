/*
 * Stores a per-level bonus time factor in PlayerPrefs. It reads 0 when unset or cleared and grows
 * by 0.01 per increase up to 0.2, so twenty increases from zero reach the cap.
 */
using UnityEngine;

public static class TimeLevelsPrefs
{
	public const string BonusTimeFactorKeyPrefix = "BonusTimeFactorKeyPrefix_";

	public static void ClearBonusTimeFactor(int levelId)
	{
		PlayerPrefs.DeleteKey(BonusTimeFactorKeyPrefix + levelId);
		PlayerPrefs.Save();
	}

	public static void IncreaseBonusTimeFactor(int levelId)
	{
		float newFactor = Mathf.Min(GetBonusTimeFactor(levelId) + 0.01f, 0.2f);
		PlayerPrefs.SetFloat(BonusTimeFactorKeyPrefix + levelId, newFactor);
		PlayerPrefs.Save();
	}

	public static float GetBonusTimeFactor(int levelId)
	{
		return PlayerPrefs.GetFloat(BonusTimeFactorKeyPrefix + levelId);
	}
}
