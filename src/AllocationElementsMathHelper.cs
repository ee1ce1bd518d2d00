/// <summary>
/// Decides whether one more spawnable element may be added. It never allows one at zero or negative
/// density or at the scene cap, always allows one below the scene minimum, and otherwise allows one
/// when progress divided by density exceeds the number already spawned.
/// </summary>
public static class AllocationElementsMathHelper
{

	public static bool CanAllocateElement(int elementCountAtScene, int totalElementsSpawned, int spawnDensity, int minElementsCountAtScene, int maxElementsCountAtScene, int totalRemovedCandies, int totalMoves)
	{
		if (spawnDensity <= 0)
		{
			return false;
		}

		if (elementCountAtScene < maxElementsCountAtScene)
		{
			if (elementCountAtScene < minElementsCountAtScene)
			{
				return true;
			}

			if (AppModel.LevelModel.Metadata.SpawnElementsMode == SpawnElementsMode.RemovedItems)
			{
				// Integer division: 25 removed candies at density 10 give 2, so spawning continues
				// while fewer than 2 have been spawned.
				if (totalRemovedCandies / spawnDensity > totalElementsSpawned)
				{
					return true;
				}
			}

			if (AppModel.LevelModel.Metadata.SpawnElementsMode == SpawnElementsMode.PlayerMoves)
			{
				if (totalMoves / spawnDensity > totalElementsSpawned)
				{
					return true;
				}
			}
		}

		return false;
	}
}
