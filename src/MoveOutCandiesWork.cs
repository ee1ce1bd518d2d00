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
		for (int num = yTo; num >= yFrom; num--)
		{
			// The drop runs down to RemoveAtIndex.y plus half a row; a candy 2 rows above it moves
			// 2.5 rows, percent 2.5/9.
			float num2 = (float)_command.RemoveAtIndex.y - (float)num + 0.5f;
			float percent = num2 / 9f;
			Vector2 delta = new Vector2(0f, (0f - num2) * _fieldView.FieldDimensions.y / 9f);
			// Lower rows start first, and each row above waits a further 0.024.
			SetTween(x, num, percent, _command.StartTimeout + 0.024f * (float)(yTo - num), delta);
		}
	}

	private void SetTween(int x, int y, float percent, float timeout, Vector2 delta)
	{
		ICandyView item = _fieldView.CandyViews.GetItem(x, y);
		if (!(item == null))
		{
			GameTweenManager.Instance.MoveOutCandyTween(item, timeout, percent, 0.53999996f, (Vector3)new Vector2(item.transform.localPosition.x + delta.x, item.transform.localPosition.y + delta.y), OnTweenFinished);
			// The cell is cleared when the tween starts; the view is destroyed only when the tween
			// ends.
			_fieldView.CandyViews.SetItem(x, y, null);
			_totalWorks++;
		}
	}

	private void OnTweenFinished(ICandyView item)
	{
		item.DestroyCandy(withEffects: false);
		_doneWorks++;
	}
}
