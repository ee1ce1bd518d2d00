/*
 * Returns a new, empty list of level ids on every call.
 */
using System.Collections.Generic;

public static class LevelsService
{
    public static List<int> GetPerfectLevelIds()
    {
        var perfectsLevels = new List<int>();
        return perfectsLevels;
    }
}
