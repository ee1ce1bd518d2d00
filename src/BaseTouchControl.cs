using UnityEngine;

/// <summary>
/// Turns the first touch into a GameTouchInfo: a touch that begins goes to TouchBegan, a touch
/// that moves or ends goes to TouchCandy, and whatever they set in TouchInfo is returned once.
/// </summary>
public abstract class BaseTouchControl : ITouchControlState
{
    protected GameTouchInfo TouchInfo;
    protected Index2D StartIndex = new Index2D(-100, -100);
    protected Camera Camera;
    protected CandyFieldView FieldView;
    protected ICandyView CandyGlow;
    protected float CellLength;
    protected TouchContolType ControlType;

    public GameTouchInfo Processing(TouchContolType type)
    {
        var touches = InputUtils.Touches();
        if (touches.Length == 0)
            return null;

        if (FieldView == null)
        {
            FieldView = Object.FindObjectOfType<CandyFieldView>();
            Camera = Object.FindObjectOfType<GameCamera>().GetComponent<Camera>();
            var cell = GameFieldHelper.CellSize(FieldView.FieldDimensions);
            CellLength = (Camera.WorldToScreenPoint(new Vector3(cell.x, 0, 0)) - Camera.WorldToScreenPoint(Vector3.zero)).magnitude;
        }

        ControlType = type;
        var touch = touches[0];
        if (touch.Phase == TouchPhase.Began)
            TouchBegan(touch.Position);
        else if (type == TouchContolType.Candy)
            TouchCandy(touch);

        var result = TouchInfo;
        TouchInfo = null;
        return result;
    }

    protected Index2D ScreenToIndex(Vector2 position)
    {
        return GameFieldHelper.WorldToIndex(Camera.ScreenToWorldPoint(position), FieldView.FieldDimensions);
    }

    protected virtual void TouchBegan(Vector2 position)
    {
    }

    protected virtual void TouchCandy(InputUtils.TouchInfo touch)
    {
    }
}
