/*
 * Slides a rectangular block of candy views by DeltaMove, starting one tween per occupied cell.
 * Each view is moved to its new cell in the view map at once. The work is done when every started
 * tween has called back, and immediately if the block holds no candies.
 */
using DG.Tweening;
using UnityEngine;

public class MoveCandiesWork : BaseFieldWork
{
	private readonly MoveItemsCommand _command;

	private int _count;

	private int _total;

	public override bool IsDone => _count >= _total;

	public MoveCandiesWork(ICandyFieldView fieldView, MoveItemsCommand command)
		: base(fieldView, command)
	{
		_command = command;
		SetTweens(_command.FirstItemIndex.x, _command.FirstItemIndex.x + _command.BlockWidth - 1, _command.FirstItemIndex.y, _command.FirstItemIndex.y + _command.BlockHeight - 1);
	}

	private void SetTweens(int xFrom, int xTo, int yFrom, int yTo)
	{
		// For DeltaMove (0,2), percent = 2/9 and delta = (0, -2 * FieldDimensions.y / 9), so a
		// positive y index step moves down in local space.
		float percent = _command.DeltaMove.ToVector().magnitude / 9f;
		Vector2 delta = new Vector2(_command.DeltaMove.x * _fieldView.FieldDimensions.x / 9f, -_command.DeltaMove.y * _fieldView.FieldDimensions.y / 9f);
		// Walking from the highest indexes down means that, for a positive DeltaMove, each target
		// cell has already been moved out before a lower candy is written into it.
		for (int x = xTo; x >= xFrom; x--)
		{
			for (int y = yTo; y >= yFrom; y--)
			{
				SetTween(yTo, x, y, percent, delta);
			}
		}
	}

	private void SetTween(int yTo, int x, int y, float percent, Vector2 delta)
	{
		ICandyView candy = _fieldView.CandyViews.GetItem(x, y);
		if (!(candy == null))
		{
			// The bottom row yTo starts with no delay and each row above waits one more
			// FallCandiesDelay, so rows 3..5 start after 2, 1 and 0 delays. The last argument is
			// true when the move has almost no horizontal part.
			GameTweenManager.Instance.MoveCandyTween(candy, ((float)yTo - y) * FieldSettings.FallCandiesDelay, percent, 0.53999996f, (Vector3)new Vector2(candy.transform.localPosition.x + delta.x, candy.transform.localPosition.y + delta.y), Mathf.Abs(delta.x - 0f) < 0.1f, OnTweenFinished);
			_total++;
			_fieldView.CandyViews.SetItem(x + _command.DeltaMove.x, y + _command.DeltaMove.y, candy);
			_fieldView.CandyViews.SetItem(x, y, null);
		}
	}

	private void OnTweenFinished(ICandyView item)
	{
		_count++;
		GameSoundsManager.PlayCandiesDroppedEffect();
	}
}
