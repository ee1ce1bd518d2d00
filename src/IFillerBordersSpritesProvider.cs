/*
 * Supplies GameObjects for outer corner, inner corner and vertical line borders, along with its
 * own transform.
 */
using UnityEngine;

public interface IFillerBordersSpritesProvider
{
    GameObject CornerOuter { get; }
    GameObject ConerInner { get; }
    GameObject LineVertical { get; }

    Transform transform { get; }
}
