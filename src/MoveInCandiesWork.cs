/*
 * Spawns a new view at SpawnIndex for each candy in the command, writes it into its final cell in
 * the view map, and starts a fall tween for it. The work is done when every started tween has
 * finished, and at once if there are no candies.
 */
using DG.Tweening;
using UnityEngine;

public class MoveInCandiesWork : BaseFieldWork
{
	private const float DeltaYPosition = -1f;

	private const float DeltaZPerCandy = 0f;

	private MoveInCandiesCommand _command;

	private int _doneWorks;

	private int _totalWorks;

	public override bool IsDone => _doneWorks >= _totalWorks;

	public MoveInCandiesWork(ICandyFieldView fieldView, MoveInCandiesCommand command)
		: base(fieldView, command)
	{
		_command = command;
		CreateCandiesAndSetTweens();
	}

	private void CreateCandiesAndSetTweens()
	{
		// Each later candy starts one cell's moving time plus a fall delay after the previous one.
		// The delay for new candies is used when IsNewCandies is set.
		float delayStep = FieldSettings.OneCellMovingTime + (_command.IsNewCandies ? FieldSettings.FallNewCandiesDelay : FieldSettings.FallCandiesDelay);
		for (int i = 0; i < _command.Candies.Count; i++)
		{
			// The first candy goes deepest: with MoveDeltaY 3, candy 0 lands at SpawnIndex.y + 3
			// and candy 1 at SpawnIndex.y + 2.
			int rowOffset = _command.MoveDeltaY - i;
			// The z offset works out to 0 for every candy.
			BaseCandyView candyView = CreateCandyView(_command.Candies[i], 0f * rowOffset);
			Index2D targetIndex = new Index2D(_command.SpawnIndex.x, _command.SpawnIndex.y + rowOffset);
			_fieldView.CandyViews.SetItem(targetIndex, candyView);
			// travelRows is rowOffset + 1, so for rowOffset 3 the candy moves 4 rows, with percent
			// = 4/9 and delta y = -4 * FieldDimensions.y / 9.
			float travelRows = rowOffset - -1f;
			float percent = travelRows / 9f;
			Vector2 delta = new Vector2(0f, (0f - travelRows) * _fieldView.FieldDimensions.y / 9f);
			SetTween(targetIndex.x, targetIndex.y, percent, _command.Timeout + delayStep * i, delta);
		}
	}

	private BaseCandyView CreateCandyView(ICandy candy, float deltaZ)
	{
		BaseCandyView baseCandyView = ViewFactory.CreateCandyView(candy);
		baseCandyView.transform.parent = _fieldView.transform;
		baseCandyView.transform.localPosition = (Vector3)GameFieldHelper.IndexToWorld(_command.SpawnIndex, _fieldView.FieldDimensions, 0f, -1f) + new Vector3(0f, 0f, deltaZ);
		// A special candy that is already activated shows its activated state from the moment its
		// view appears.
		if (candy is ISpecialCandy && (candy as ISpecialCandy).IsActivated)
		{
			baseCandyView.EnableActivatedState();
		}
		return baseCandyView;
	}

	private void SetTween(int x, int y, float percent, float timeout, Vector2 delta)
	{
		ICandyView candy = _fieldView.CandyViews.GetItem(x, y);
		if (!(candy == null))
		{
			GameTweenManager.Instance.MoveInCandyTween(candy, timeout, percent, 0.53999996f, (Vector3)new Vector2(candy.transform.localPosition.x + delta.x, candy.transform.localPosition.y + delta.y), OnTweenFinished);
			_totalWorks++;
		}
	}

	private void OnTweenFinished(ICandyView item)
	{
		_doneWorks++;
		GameSoundsManager.PlayCandiesDroppedEffect();
	}
}
