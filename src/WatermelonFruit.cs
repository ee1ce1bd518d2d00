/*
 * Watermelon fruit kind adding nothing beyond BaseFruit.
 */
using UnityEngine;
using DG.Tweening;

public class WatermelonFruit : BaseFruit
{
    public WatermelonFruit()
    {
    }
}
