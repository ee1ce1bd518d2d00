/*
 * Holds one prefab per candy colour, assigned in the Unity inspector, and maps a CandyColors value
 * to the matching prefab.
 */
using UnityEngine;

[System.Serializable]
public class CandiesSet
{
    [SerializeField]
    public GameObject Red;
    [SerializeField]
    public GameObject Green;
    [SerializeField]
    public GameObject Blue;
    [SerializeField]
    public GameObject Yellow;
    [SerializeField]
    public GameObject Orange;
    [SerializeField]
    public GameObject Violet;

    public GameObject GetPrefabByColor(CandyColors color)
    {
        switch (color)
        {
            case CandyColors.Red:
                return Red;
            case CandyColors.Green:
                return Green;
            case CandyColors.Blue:
                return Blue;
            case CandyColors.Yellow:
                return Yellow;
            case CandyColors.Orange:
                return Orange;
            case CandyColors.Violet:
                return Violet;
            // Any value not named above, such as a cast integer outside the enum, yields null, so
            // callers must check before instantiating.
            default:
                return null;
        }
    }
}
