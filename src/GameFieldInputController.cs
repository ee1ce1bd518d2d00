/*
 * Each frame, turns candy touches into field action events unless a tutorial is showing. A double
 * click publishes an activate event for the touched index. A swipe with a known direction, on an
 * index that holds an item, publishes a move event. Results come back through callbacks: an
 * activation is only logged, and a move plays a success or a failure sound.
 */
using System;
using UnityEngine;

public class GameFieldInputController : MonoBehaviour
{
	private void Start()
	{
	
	}

	// Update is called once per frame
	private void Update()
	{
		if (TutorManager.Instance.IsTutorShow) return;

		// The booster step returns false, so control always reaches the field-object handling.
		if (ProcessTouchWithActiveBoosters())
			return;

		ProcessTouchOnFieldObjects();
	}

	private bool ProcessTouchWithActiveBoosters()
	{
		return false;
	}

	private void ProcessTouchOnFieldObjects()
	{
		GameTouchInfo touchInfo = TouchControl.Instance.Processing(TouchContolType.Candy);

		if (touchInfo == null)
		{
			return;
		}

		// Double click detected
		if (touchInfo.IsDoubleClick)
		{
			DebugUtils.Log("Double click on index " + touchInfo.FieldIndex, DebugLevel.Debug);
			EventsBus.Publish(new ActivateActionEvent(touchInfo.FieldIndex, ActivateActionResultCallback));
		}

		else if (touchInfo.Direction != InputUtils.TouchDirection.Undefined &&
				 TouchControl.Instance.ContainsItem(touchInfo.FieldIndex))
		{
			EventsBus.Publish(new MoveActionEvent(touchInfo.FieldIndex, touchInfo.Direction,
				MoveActionResultCallback));
		}
	}

	private void ActivateActionResultCallback(bool activateSuccessed)
	{
		DebugUtils.Log("Candy activation status: " + activateSuccessed.ToString(), DebugLevel.Debug);
	}

	private void MoveActionResultCallback(bool moveSuccessed)
	{
		if (moveSuccessed)
		{
			GameSoundsManager.PlayWrightUserActionEffect();
        }
		else
		{
			GameSoundsManager.PlayWrongUserActionEffect();
        }
	}
}
