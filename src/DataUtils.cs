using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// Random picks through UnityEngine.Random, so a seeded game repeats them.
/// </summary>
public static class DataUtils
{
    public static List<T> RandomizeList<T>(List<T> list)
    {
        var result = new List<T>(list);
        for (int i = result.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T item = result[i];
            result[i] = result[j];
            result[j] = item;
        }
        return result;
    }

    /// <summary>
    /// Up to count distinct items; all of them when count is not below the list size.
    /// </summary>
    public static IEnumerable<T> GetRandomSubList<T>(List<T> list, int count)
    {
        var result = RandomizeList(list);
        if (count < result.Count)
        {
            result.RemoveRange(count, result.Count - count);
        }
        return result;
    }
}
