/*
 * Swaps a clamber candy with the candy at SecondIndex. Both views tween to each other's positions
 * at once, and the view map is swapped immediately. ProcessWork feeds the clamber view its
 * climbing progress on each call. The work is done when both tween callbacks have counted in.
 */
using DG.Tweening;
using UnityEngine;

public class MoveClamberUpWork : BaseFieldWork
{
	private const float FirstItemDeltaZ = -1f;

	private int _count;

	private int _total;

	private ClamberCandyView _clamberView;

	private Vector3 _startPos;

	private Vector3 _endPos;

	private int _tileHeight;

	public override bool IsDone => _count == _total;

	public MoveClamberUpWork(ICandyFieldView fieldView, MoveClamberUpCommand command)
		: base(fieldView, command)
	{
		// Two tweens are started below, and each one raises _count once when it finishes.
		_total = 2;
		ICandyView clamberCandy = _fieldView.CandyViews.GetItem(command.ClamberIndex);
		ICandyView secondCandy = _fieldView.CandyViews.GetItem(command.SecondIndex);
		_clamberView = clamberCandy.gameObject.GetComponent<ClamberCandyView>();
		_startPos = clamberCandy.transform.localPosition;
		_endPos = secondCandy.transform.localPosition;
		// The clamber moves 1 lower on z during the climb, and its target carries the same offset.
		// The callback adds the 1 back, so the clamber ends exactly at _endPos.
		clamberCandy.transform.localPosition += new Vector3(0f, 0f, -1f);
		_clamberView.StartClamberMovingUp();
		GameTweenManager.Instance.MoveUpClamberCandyTween(clamberCandy, _endPos + new Vector3(0f, 0f, -1f), delegate(ICandyView view)
		{
			_count++;
			_clamberView.EndClamberMovingUp();
			clamberCandy.transform.localPosition -= new Vector3(0f, 0f, -1f);
		});
		GameTweenManager.Instance.SwitchSecondCandyTween(secondCandy, _startPos, delegate(ICandyView view)
		{
			_count++;
		});
		_fieldView.CandyViews.SetItem(command.ClamberIndex, secondCandy);
		_fieldView.CandyViews.SetItem(command.SecondIndex, clamberCandy);
	}

	public override void ProcessWork()
	{
		base.ProcessWork();
		float totalDistanceY = Mathf.Abs(_endPos.y - _startPos.y);
		// _clamberView shares the clamber candy's transform. Progress is the vertical distance
		// covered over the full vertical distance: start y 0, end y 2 and current y 0.5 give 0.25.
		float movingPercent = Mathf.Abs(_clamberView.transform.localPosition.y - _startPos.y) / totalDistanceY;
		_clamberView.ProcessClamberMovingUp(movingPercent);
	}
}
