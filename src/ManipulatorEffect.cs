/*
 * Lowers a manipulator from a start point to a target, plays its grab clip, raises it back, and
 * then destroys itself. Travel time each way is the vertical drop divided by 15. For example, a
 * start y of 10 and a target y of 4 give 0.4 s. The time is positive only when the start is above
 * the target.
 */
using System;

using UnityEngine;

// ReSharper disable CheckNamespace
public class ManipulatorEffect : AdvancedGameBehaviour
{
	private Action _onGrabCandyDone;
	private Action _onRemoved;

	private Animation _grabAnimation;

	private AnimationState _state;

	private Vector2 _startPos;
	private float _moveTime;

	void Awake()
	{
		_grabAnimation = GetComponentInChildren<Animation>();

		_state = _grabAnimation[_grabAnimation.clip.name];
	}

	public void InitializeEffect(Vector2 startPos, Vector2 targetPos, Action onGrabCandyDone = null, Action onRemoved = null)
	{
		_startPos = startPos;
		_onGrabCandyDone = onGrabCandyDone;
		_onRemoved = onRemoved;

		transform.position = (Vector3)startPos + new Vector3(0, 0, -2);
		_moveTime = (startPos.y - targetPos.y) / 15;
		GameTweenManager.Instance.MoveManpulatorDownTween(gameObject, new Vector3(targetPos.x, targetPos.y, transform.position.z), _moveTime, delegate(GameObject manipulatorGO) { OnMovedDown(manipulatorGO); });

		BoostersCamera.IncreaseRenderTarget();
	}

	private void OnMovedDown(GameObject manipulatorGO)
	{
		_grabAnimation.Play();

		//====Drop Candy Callback
		if (_onGrabCandyDone != null)
		{
			// The grab callback is paired with the clip passing 0.5 s or stopping, and it is
			// cleared after one call. The return trip is paired with the clip stopping.
			AddLoadAction(
				() =>
				{
					_onGrabCandyDone();
					_onGrabCandyDone = null;
				}, () => !_grabAnimation.isPlaying || _state.time >= 0.5f);
		}

		AddLoadAction(() => { GameTweenManager.Instance.MoveManpulatorUpTween(manipulatorGO, new Vector3(_startPos.x, _startPos.y, transform.position.z), _moveTime, delegate(GameObject manG) { OnMovedUp(manG); }); }, () => !_grabAnimation.isPlaying);
	}

	private void OnMovedUp(GameObject manipulatorGO)
	{
		Destroy(gameObject);

		BoostersCamera.DecreaseRenderTarget();

		if (_onRemoved != null)
		{
			_onRemoved();
		}
	}
}
