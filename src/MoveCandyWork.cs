/*
 * Moves one existing candy view along its intermediate cells to a target cell and updates the view
 * map when the tween starts. A candy moving out of the field is dropped from the map and destroyed
 * without effects at the end; otherwise a drop sound plays.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MoveCandyWork : BaseFieldWork
{
	private const float DeltaYPosition = 1f;

	private readonly MoveCandyCommand _command;

	public MoveCandyWork(ICandyFieldView fieldView, MoveCandyCommand command)
		: base(fieldView, command)
	{
		_command = command;
		SetTween();
	}

	private void SetTween()
	{
		ICandyView item = _fieldView.CandyViews.GetItem(_command.CandyIndex);
		// With no candy at CandyIndex there is nothing to animate, so the work is done at once.
		if (item == null)
		{
			_isDone = true;
			return;
		}
		Vector2 targetPosition = GameFieldHelper.IndexToWorld(_command.TargetIndex, _fieldView.FieldDimensions, 0f, _command.MoveOutCandy ? 1f : 0f);
		IEnumerable<Vector3> keyPoints = System.Linq.Enumerable.Select(_command.IntermediateIndexes, (Index2D index) => (Vector3)GameFieldHelper.IndexToWorld(index, _fieldView.FieldDimensions, 0f, 0f));
		// percent is the straight distance from the current local position to the target, divided
		// by 9; the intermediate points do not add to it.
		float percent = (targetPosition - (Vector2)item.transform.localPosition).magnitude / 9f;
		GameTweenManager.Instance.MoveCandyTweenWithPath(item, _command.Timeout, percent, 0.53999996f, (Vector3)targetPosition, keyPoints, withBounce: true, OnTweenFinished);
		_fieldView.CandyViews.SetItem(_command.CandyIndex, null);
		if (!_command.MoveOutCandy)
		{
			_fieldView.CandyViews.SetItem(_command.TargetIndex, item);
		}
	}

	private void OnTweenFinished(ICandyView item)
	{
		if (_command.MoveOutCandy)
		{
			item.DestroyCandy(withEffects: false);
		}
		else
		{
			GameSoundsManager.PlayCandiesDroppedEffect();
		}
		_isDone = true;
	}
}
