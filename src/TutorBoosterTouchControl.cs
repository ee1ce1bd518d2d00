/*
 * Turns each touch start into touch info for the touched field cell, with an undefined direction
 * and no filtering.
 */
using UnityEngine;

public class TutorBoosterTouchControl : BaseTouchControl
{
    protected override void TouchBegan (Vector2 position)
    {
        Index2D startIndex = GameFieldHelper.WorldToIndex (Camera.ScreenToWorldPoint (position), FieldView.FieldDimensions);
        TouchInfo = new GameTouchInfo (startIndex, InputUtils.TouchDirection.Undefined, false);
    }
}
