using System.Collections.Generic;

public static class ListExtensions
{
    /// <summary>
    /// Removes a random item from the list and returns it.
    /// </summary>
    public static T ExtractRandomItem<T>(this List<T> list)
    {
        var index = UnityEngine.Random.Range(0, list.Count);
        var item = list[index];
        list.RemoveAt(index);
        return item;
    }
}
