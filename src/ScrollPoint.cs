using UnityEngine;

/// <summary>
/// Marks one page point under a paged scroll; points are cloned with CreateGroup.
/// </summary>
public class ScrollPoint : MonoBehaviour
{
}
