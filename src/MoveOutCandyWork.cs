/*
 * Moves one candy view down by FieldDimensions.y / 9 in local space, with percent 1/9, after the
 * command's timeout. Its cell in the view map is cleared, and the view is destroyed without
 * effects when the tween ends.
 */
using DG.Tweening;
using UnityEngine;

public class MoveOutCandyWork : BaseFieldWork
{
	private const float DeltaMove = 1f;

	private readonly MoveOutCandyCommand _command;

	public MoveOutCandyWork(ICandyFieldView fieldView, MoveOutCandyCommand command)
		: base(fieldView, command)
	{
		_command = command;
		SetTween(command.CandyIndex.x, command.CandyIndex.y, 1f / 9f, command.Timeout, new Vector2(0f, -1f * _fieldView.FieldDimensions.y / 9f));
	}

	private void SetTween(int x, int y, float percent, float timeout, Vector2 delta)
	{
		ICandyView item = _fieldView.CandyViews.GetItem(x, y);
		if (!(item == null))
		{
			GameTweenManager.Instance.MoveOutCandyTween(item, timeout, percent, 0.53999996f, (Vector3)new Vector2(item.transform.localPosition.x + delta.x, item.transform.localPosition.y + delta.y), OnTweenFinished);
			// When the cell is empty no tween starts and _isDone is set at once.
			_fieldView.CandyViews.SetItem(x, y, null);
		}
		else
		{
			_isDone = true;
		}
	}

	private void OnTweenFinished(ICandyView item)
	{
		item.DestroyCandy(false);
		// The work is done only once the tween has finished and the view has been destroyed.
		_isDone = true;
	}
}
