using UnityEngine;

/// <summary>
/// Pages a scrolled content: MaxIndex is the last page index, ContentController the moved content.
/// It comes to page 0 when shown; a horizontal drag moves one page left or right.
/// </summary>
public class ScrollController : MonoBehaviour
{
    public int MaxIndex;
    public Transform ContentController;
    public float PageWidth = 1000f;
    public float MinDragDistance = 50f;

    private int _index;

    private void OnEnable()
    {
        _index = 0;
    }

    private void Update()
    {
        foreach (var touch in InputUtils.Touches())
        {
            if (touch.Phase != TouchPhase.Ended || touch.Distance < MinDragDistance)
                continue;
            if (touch.Direction == InputUtils.TouchDirection.Left)
                _index = Mathf.Min(_index + 1, MaxIndex);
            else if (touch.Direction == InputUtils.TouchDirection.Right)
                _index = Mathf.Max(_index - 1, 0);
        }
        ContentController.localPosition = new Vector3(-_index * PageWidth, 0f, 0f);
    }
}
