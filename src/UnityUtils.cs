using UnityEngine;

public static class UnityUtils
{
    /// <summary>
    /// Searches the whole hierarchy under root, depth first; null when no child has the name.
    /// </summary>
    public static Transform FindChildByName(Transform root, string name)
    {
        foreach (Transform child in root)
        {
            if (child.name == name)
            {
                return child;
            }
            var found = FindChildByName(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
