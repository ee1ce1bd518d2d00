using UnityEngine;

/// <summary>
/// Marks one box of rows in a scrolled list; boxes are cloned with CreateGroup.
/// </summary>
public class ScrollItemBox : MonoBehaviour
{
}
