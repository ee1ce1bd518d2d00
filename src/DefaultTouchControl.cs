/*
 * Overrides the base control's touch steps, sharing StartIndex and the last tap between them. A
 * booster takes the first touched cell at once. A repeat tap on one cell produces an activation. A
 * drag of one cell length from the start cell produces a swipe in the drag's direction.
 */
using UnityEngine;

/// <summary>
/// In play: a swipe of one cell length swaps, a second tap on the same cell activates it, and a
/// booster takes the tapped cell.
/// </summary>
public class DefaultTouchControl : BaseTouchControl
{
    private const float DoubleTapTime = 0.4f;

    /// <summary>
    /// Stands for "no cell" in both StartIndex and the last tap.
    /// </summary>
    private static readonly Index2D NoIndex = new Index2D(-100, -100);

    private Index2D _lastTapIndex = NoIndex;
    private float _lastTapTime;

    protected override void TouchBegan(Vector2 position)
    {
        var index = ScreenToIndex(position);
        if (ControlType == TouchContolType.Booster)
        {
            TouchInfo = new GameTouchInfo(index, InputUtils.TouchDirection.Undefined, false);
            return;
        }

        // A second tap on the same cell within 0.4 s activates it: taps at 2.0 s and 2.3 s
        // activate, but taps at 2.0 s and 2.5 s do not. Both stored indexes are cleared, so this
        // tap neither swipes nor counts toward another double tap.
        if (index == _lastTapIndex && Time.time - _lastTapTime <= DoubleTapTime)
        {
            EventsBus.Publish(new HideHintEvent());
            TouchInfo = new GameTouchInfo(index, InputUtils.TouchDirection.Undefined, true);
            _lastTapIndex = NoIndex;
            StartIndex = NoIndex;
            return;
        }

        _lastTapIndex = index;
        _lastTapTime = Time.time;
        StartIndex = index;
    }

    protected override void TouchCandy(InputUtils.TouchInfo touch)
    {
        // Distance is measured from where the touch began. A touch that ends short of a cell
        // length drops its start cell, so a later drag cannot swipe from it.
        if (StartIndex == NoIndex || touch.Distance < CellLength)
        {
            if (touch.Phase == TouchPhase.Ended || touch.Phase == TouchPhase.Canceled)
                StartIndex = NoIndex;
            return;
        }

        EventsBus.Publish(new HideHintEvent());
        TouchInfo = new GameTouchInfo(StartIndex, touch.Direction, false);
        StartIndex = NoIndex;
        // Clearing the last tap stops a tap just after a swipe from counting as a double tap.
        _lastTapIndex = NoIndex;
    }
}
