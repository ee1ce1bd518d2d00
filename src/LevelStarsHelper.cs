/// <summary>
/// Counts how many star thresholds a score reaches, checking them in order.
/// </summary>
public static class LevelStarsHelper
{
    /// <summary>
    /// Stops at the first threshold not reached, so thresholds must ascend; a score of 1500 against
    /// {1000, 2000, 3000} gives 1.
    /// </summary>
    public static int StarsFromScore(int score, int[] starsTargets)
    {
        var starsCount = 0;

        foreach (var target in starsTargets)
        {
            if (score < target) break;
            starsCount++;
        }

        return starsCount;
    }
}
