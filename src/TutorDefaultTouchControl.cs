/*
 * Tutorial touch handling that only accepts swipes from a listed tutorial candy toward another
 * listed candy. TouchBegan records the start cell and makes its candy glow if the cell is listed.
 * TouchCandy hides the glow and sets TouchInfo only when the swipe covers at least one cell length
 * and its direction equals the direction from the start cell to some other listed cell.
 */
using UnityEngine;

public class TutorDefaultTouchControl : BaseTouchControl
{
    protected override void TouchBegan (Vector2 position)
    {
        StartIndex = GameFieldHelper.WorldToIndex (Camera.ScreenToWorldPoint (position), FieldView.FieldDimensions);
        if (!TutorManager.Instance.Data.Candies.Contains (StartIndex))
            return;

        CandyGlow = FieldView.CandyViews.GetItem (StartIndex);
        if (CandyGlow != null) {
            CandyGlow.ShowGlow (GlowMode.Show);
        }
    }

    protected override void TouchCandy (InputUtils.TouchInfo touch)
    {
        Index2D startIndex = GameFieldHelper.WorldToIndex (Camera.ScreenToWorldPoint (touch.StartPosition), FieldView.FieldDimensions);

        if (CandyGlow != null) {
            CandyGlow.HideGlow ();
        }

        if (!TutorManager.Instance.Data.Candies.Contains (startIndex) || (touch.Distance < CellLength))
            return;

        foreach (Index2D index in TutorManager.Instance.Data.Candies) {
            if (index == startIndex)
                continue;
            if (RequiredDirection (startIndex, index) == touch.Direction) {
                EventsBus.Publish (new HideHintEvent ());
                TouchInfo = new GameTouchInfo (StartIndex, touch.Direction, false);
                break;
            }
        }

        StartIndex = new Index2D (-100, -100);
    }

    InputUtils.TouchDirection RequiredDirection (Index2D a, Index2D b)
    {
        // Same column gives Top when a's y is at least b's, and Bottom otherwise; different
        // columns compare x. Example: a=(2,3), b=(2,1) gives Top; a=(1,3), b=(4,0) gives Right.
        if (a.x == b.x) {
            if (a.y >= b.y)
                return InputUtils.TouchDirection.Top;
            return InputUtils.TouchDirection.Bottom;
        } else {
            if (a.x >= b.x)
                return InputUtils.TouchDirection.Left;
        }
        return InputUtils.TouchDirection.Right;
    }
}
