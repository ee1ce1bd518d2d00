/*
 * Drops the manipulator model from just above the screen onto the targeted candy. The work
 * finishes when the effect invokes the completion callback it was given.
 */
using UnityEngine;

public class ApplyManipulatorBoosterWork : BaseFieldWork
{
    public const float ManipulatorDeltaY = 1;
    public ApplyManipulatorBoosterWork(ICandyFieldView fieldView, RemoveCandyBoosterCommand command) : base(fieldView, command)
    {
        var manipulatorGo = Object.Instantiate(Resources.Load("Prefabs/Models/ManipulatorModel")) as GameObject;
        var candyPos = GameFieldHelper.IndexToWorld(command.Index, _fieldView.FieldDimensions);
        // Converts the top screen edge to world space and raises it by ManipulatorDeltaY, so the
        // model starts one unit above the visible area, in the candy's column.
        var manipulatorY = Object.FindObjectOfType<GameCamera>().GetComponent<Camera>().
            ScreenToWorldPoint(new Vector3(0, Screen.height)).y + ManipulatorDeltaY;
        
        var effectPos = new Vector2(candyPos.x, manipulatorY);

        manipulatorGo.GetComponent<ManipulatorEffect>().InitializeEffect(effectPos, candyPos, () => { _isDone = true; });

        GameSoundsManager.PlayManipulatorEffect();
    }
}
