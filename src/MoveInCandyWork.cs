/*
 * Creates a view for one new candy at SpawnIndex and tweens it along the intermediate cells to
 * TargetIndex. Unless the candy moves out of the field, it is written into the view map at the
 * target when the tween starts and a drop sound plays at the end. A candy moving out is never put
 * in the map and is destroyed without effects when its tween ends. The work is done only from the
 * tween callback.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MoveInCandyWork : BaseFieldWork
{
	private const float DeltaYPosition = 1f;

	private readonly MoveInCandyCommand _command;

	public MoveInCandyWork(ICandyFieldView fieldView, MoveInCandyCommand command)
		: base(fieldView, command)
	{
		_command = command;
		BaseCandyView candy = CreateCandyView(command.Candy);
		SetTween(candy);
	}

	private void SetTween(ICandyView candy)
	{
		Vector2 targetPosition = GameFieldHelper.IndexToWorld(_command.TargetIndex, _fieldView.FieldDimensions, 0f, _command.MoveOutCandy ? 1f : 0f);
		IEnumerable<Vector3> keyPoints = System.Linq.Enumerable.Select(_command.IntermediateIndexes, (Index2D index) => (Vector3)GameFieldHelper.IndexToWorld(index, _fieldView.FieldDimensions, 0f, 0f));
		// percent is the straight distance from the spawn position to the target, divided by 9;
		// the intermediate points do not add to it.
		float percent = (targetPosition - (Vector2)candy.transform.localPosition).magnitude / 9f;
		GameTweenManager.Instance.MoveCandyTweenWithPath(candy, _command.Timeout, percent, 0.53999996f, (Vector3)targetPosition, keyPoints, withBounce: true, OnTweenFinished);
		if (!_command.MoveOutCandy)
		{
			_fieldView.CandyViews.SetItem(_command.TargetIndex, candy);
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

	private BaseCandyView CreateCandyView(ICandy candy)
	{
		BaseCandyView baseCandyView = ViewFactory.CreateCandyView(candy);
		baseCandyView.transform.parent = _fieldView.transform;
		baseCandyView.transform.localPosition = GameFieldHelper.IndexToWorld(_command.SpawnIndex, _fieldView.FieldDimensions, 0f, -1f);
		// An already activated special candy shows that state as soon as its view is made.
		if (candy is ISpecialCandy && (candy as ISpecialCandy).IsActivated)
		{
			baseCandyView.EnableActivatedState();
		}
		return baseCandyView;
	}
}
