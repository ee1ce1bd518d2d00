using UnityEngine;

/// <summary>
/// Pages a scrolled content: MaxIndex is the last page index, ContentController the moved content.
/// </summary>
public class ScrollController : MonoBehaviour
{
    public int MaxIndex;
    public Transform ContentController;
}
