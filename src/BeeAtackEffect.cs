/*
 * Flies a colored bee sprite from where it is toward a target point, then fires the attack and
 * completion callbacks. RunAnimation resets the transform, picks the sprite for the candy color,
 * and seeds random start speeds and a random turn direction. Update then turns and moves the bee
 * each frame, and both speeds grow over time. The flight ends in one of two ways: the bee comes
 * within one frame's step of the target after at least 0.5 s, or 6 s pass. OnBeeAtackTweenFinished
 * then sets _compleated, which halts Update, and GameTweenManager's removal callback completes the
 * effect.
 */
using System;

using UnityEngine;
using Random = UnityEngine.Random;

// ReSharper disable CheckNamespace
public class BeeAtackEffect : AnimatedEffectController
{
	private const float MinBeeEffectTime = 0.5f;
    private const float BeeEffectTimeout = 6.0f; //время таймаута, нужно только в специфических ситуациях

	private const float ChangeSignTimeout = 1.0f; //Через это время меняется знак

	private const float BeeStartRotationPerSecondMin = 120f;
	private const float BeeStartRotationPerSecondMax = 220f;
	private const float BeeRotationPerSecondAcceleration = 180f;

	private const float BeeStartMovingPerSecondMin = 13f;
	private const float BeeStartMovingPerSecondMax = 15f;
	private const float BeeMovingPerSecondAcceleration = 2.5f;

	private const float DirectionDeltaAngle = 0f;

	private tk2dSprite _sprite;
	
	private Vector3 _targetPosition;
	private float _startTime;
	private float _setSignTime;
	private float _currentRotationSpeed;
	private float _currentMovingSpeed;
	private float _targetAngle;
	private int _rotationSign;

	private Action _onBeeAttack;
	private Action _onBeeAttackComplete;

	void Awake()
	{
		_sprite = GetComponent<tk2dSprite>();
	}

	/// <summary>
	/// Must run after Awake, because SetColor uses the cached sprite. The bee starts at 13-15
	/// units/s and turns at 120-220 degrees/s.
	/// </summary>
	public void RunAnimation(CandyColors color, Vector2 targetPosition, Action onComplete, Action onAttack)
	{
		_onBeeAttackComplete = onComplete;
		_onBeeAttack = onAttack;

		transform.eulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;
		SetColor(color);

		_targetPosition = new Vector3(targetPosition.x, targetPosition.y, transform.position.z);

		_currentMovingSpeed = Random.Range(BeeStartMovingPerSecondMin, BeeStartMovingPerSecondMax);
		_currentRotationSpeed = Random.Range(BeeStartRotationPerSecondMin, BeeStartRotationPerSecondMax);
		_rotationSign = Random.value <= 0.5f ? 1 : -1;

		_startTime = Time.time;
		_setSignTime = Time.time;
	}

	/// <summary>
	/// The attack callback runs before the completion callback. SetEffectCompleted is reached only
	/// through the tween manager's removal callback.
	/// </summary>
	private void OnBeeAtackTweenFinished()
	{
		if (_onBeeAttack != null)
		{
			_onBeeAttack.Invoke();
		}

		if (_onBeeAttackComplete != null)
		{
			_onBeeAttackComplete.Invoke();
		}

		_compleated = true;

		GameTweenManager.Instance.RemoveCandyTween(gameObject, delegate
		{
			SetEffectCompleted();
		});
	}

	protected override void Update()
	{
		if (_compleated)
		{
			return;
		}

		var elapsedTime = Time.time - _startTime;

		if (elapsedTime > BeeEffectTimeout)
		{
			OnBeeAtackTweenFinished();
			return;
		}

		var currentAngle = transform.eulerAngles.z;

		if (currentAngle < 0)
		{
			currentAngle += 360;
		}

		// The turn direction flips every second, so the bee weaves instead of turning steadily one
		// way.
		if (Time.time - _setSignTime > ChangeSignTimeout)
		{
			_rotationSign *= -1;
			_setSignTime = Time.time;
		}

		// This is the angle of the bee-from-target vector plus 90. Example: a bee at (0,0) with a
		// target at (0,5) gives atan2(-5,0) = -90, so 0. The heading below is then 0 + 90 = 90
		// degrees, straight up at the target.
		_targetAngle = (float)(Math.Atan2(transform.position.y - _targetPosition.y, transform.position.x - _targetPosition.x) * Mathf.Rad2Deg + 90.0 + DirectionDeltaAngle);

		if (_targetAngle < 0)
		{
			_targetAngle += 360;
		}

		var deltaAngle = Mathf.Abs(currentAngle - _targetAngle);
		var dAngle = Time.deltaTime*_currentRotationSpeed;

		// The turn step is capped at the gap to the target angle, but its direction comes from
		// _rotationSign.
		if (dAngle >= deltaAngle)
		{
			dAngle = deltaAngle;
		}
		
		transform.eulerAngles = new Vector3(0, 0, currentAngle + _rotationSign * dAngle);

		_currentRotationSpeed += Time.deltaTime*BeeRotationPerSecondAcceleration;

		//BeeProcessMovement
		var timeToMove = _currentMovingSpeed*Time.deltaTime;

		var distance = (transform.position - _targetPosition).magnitude;

		// Arrival counts only after 0.5 s, so a bee spawned near the target still flies for a
		// moment first. The final step is cut to the remaining distance.
		if (timeToMove >= distance && elapsedTime >= MinBeeEffectTime)
		{
			timeToMove = distance;
			OnBeeAtackTweenFinished();
		}

		var curAngle = (currentAngle + 90.0f - DirectionDeltaAngle)*Mathf.Deg2Rad;

		transform.position += new Vector3(timeToMove*Mathf.Cos(curAngle), timeToMove*Mathf.Sin(curAngle), 0);

		_currentMovingSpeed += Time.deltaTime*BeeMovingPerSecondAcceleration;
	}

	private void SetColor(CandyColors color)
	{
		switch (color)
		{
			case CandyColors.Blue:
				_sprite.SetSprite("BeeBlue");
				break;

			case CandyColors.Red:
				_sprite.SetSprite("BeeRed");
				break;

			case CandyColors.Green:
				_sprite.SetSprite("BeeGreen");
				break;

			case CandyColors.Yellow:
				_sprite.SetSprite("BeeYellow");
				break;

			case CandyColors.Orange:
				_sprite.SetSprite("BeeOrange");
				break;

			case CandyColors.Violet:
				_sprite.SetSprite("BeePurple");
				break;
		}

		_sprite.Build();
	}
}
