/*
 * Writes level progress records through GameDbController. UnlockLevelsTo fills a run of levels
 * with a score and stars and opens the next one. UnlockBonusLevelsAndLocks compares total stars
 * against lock and bonus-level requirements.
 */
using System.Collections.Generic;

public static class UnlockLevelsHelper
{
	public static void UnlockLevelsTo(int unlockToIndex, int score = 1000, int stars = 3)
	{
		List<LevelInfo> levelInfoList = new List<LevelInfo>();

		// Example: unlockToIndex 3 writes levels 1 to 3 with score 1000 and 3 stars, plus level 4
		// with zero score and stars.
		for (int i = 1; i <= unlockToIndex + 1; i++)
		{
			LevelInfo levelInfo = (i <= unlockToIndex)? new LevelInfo(i, score, stars, true, false, 0) : new LevelInfo(i, 0, 0);
			levelInfoList.Add(levelInfo);
		}
		
		GameDbController.Instance.UpdateLevelInfos(levelInfoList);
	}
	
	public static void UnlockBonusLevelsAndLocks()
	{
		int totalStarsCount = GameDbController.Instance.GetTotalStars();
		var locks = GameMapMetaManager.Instance.LockMetas;
		var bonusLevels = GameMapMetaManager.Instance.BonusLevels;

		foreach (var pair in locks)
		{
			// A lock opens the following level only if that level has no record yet and the lock's
			// own level has stars.
			if (pair.Value.StarsAmount <= totalStarsCount && GameDbController.Instance.GetLevelInfo(pair.Key + 1) == null)
			{
				var levelInfo = GameDbController.Instance.GetLevelInfo(pair.Key);
				if (levelInfo != null && levelInfo.StarsCount > 0)
				{
					GameDbController.Instance.UpdateLevelInfo(new LevelInfo(pair.Key + 1, 0, 0));
				}
			}
		}

		foreach (var bonusLevelMeta in bonusLevels)
		{
			if (bonusLevelMeta.UnlockInfo.StarsAmount <= totalStarsCount && GameDbController.Instance.GetLevelInfo(bonusLevelMeta.AfterLevelId + 1) != null)
			{
				GameDbController.Instance.UpdateLevelInfo(new LevelInfo(bonusLevelMeta.LevelId, 0, 0, false, true));
			}
		}
	}
}
