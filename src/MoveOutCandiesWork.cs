/*
 * Moves the candies of one column block, from FirstItemIndex.y down over BlockHeight rows, past
 * the row RemoveAtIndex.y and destroys them. Each view leaves the view map when its tween starts
 * and is counted as done when the tween ends.
 */
using DG.Tweening;
using UnityEngine;

public class MoveOutCandiesWork : BaseFieldWork
{
	private const float AdditionalDeltaMove = 0.5f;

	private readonly MoveOutCandiesCommand _command;

	private int _doneWorks;

	private int _totalWorks;

	public override bool IsDone => _doneWorks >= _totalWorks;

	public MoveOutCandiesWork(ICandyFieldView fieldView, MoveOutCandiesCommand command)
		: base(fieldView, command)
	{
		_command = command;
		SetTweens(command.FirstItemIndex.y, command.FirstItemIndex.y + command.BlockHeight - 1, command.FirstItemIndex.x);
	}

	private void SetTweens(int yFrom, int yTo, int x)
	{
		for (int y = yTo; y >= yFrom; y--)
		{
			// Each candy travels to half a row beyond RemoveAtIndex.y: with RemoveAtIndex.y 6 and
			// y 4, travelRows is 2.5 and percent is 2.5/9.
			float travelRows = (float)_command.RemoveAtIndex.y - y + 0.5f;
			float percent = travelRows / 9f;
			Vector2 delta = new Vector2(0f, (0f - travelRows) * _fieldView.FieldDimensions.y / 9f);
			// The bottom row yTo starts after StartTimeout, and each row above waits one more
			// FallCandiesDelay.
			SetTween(x, y, percent, _command.StartTimeout + FieldSettings.FallCandiesDelay * (yTo - y), delta);
		}
	}

	private void SetTween(int x, int y, float percent, float timeout, Vector2 delta)
	{
		ICandyView candy = _fieldView.CandyViews.GetItem(x, y);
		if (!(candy == null))
		{
			GameTweenManager.Instance.MoveOutCandyTween(candy, timeout, percent, 0.53999996f, (Vector3)new Vector2(candy.transform.localPosition.x + delta.x, candy.transform.localPosition.y + delta.y), OnTweenFinished);
			_fieldView.CandyViews.SetItem(x, y, null);
			// Empty cells start no tween and are not counted, so a block with no candies is done
			// at once.
			_totalWorks++;
		}
	}

	private void OnTweenFinished(ICandyView item)
	{
		item.DestroyCandy(withEffects: false);
		_doneWorks++;
	}
}
