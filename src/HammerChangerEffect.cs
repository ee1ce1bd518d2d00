/*
 * Wraps a hammer animation in a fade. Alpha on the shared material rises from 0 to 1 over 0.4 s,
 * then the clip plays. A 0.4 s fade-out starts once the clip stops or is within 0.4 s of its end,
 * and when alpha reaches 0 the parent object is destroyed. Start increments the BoostersCamera
 * render-target count and the end of the fade decrements it. Initialize must run before HitPoint,
 * which spawns the hit effect at the stored target.
 */
using System;

using UnityEngine;

// ReSharper disable CheckNamespace
public class HammerChangerEffect : MonoBehaviour
{
	public event Action OnCandyChangedPoint;
	public event Action OnWorkDonePoint;

	private const float AnimationTime = 0.4f;

	private Material _material;

	private float _startTime;
	private Animation _animation;
	
	private int _animationState;
	private Vector3 _targetPos;

	void Awake()
	{
		_animation = transform.GetComponentInChildren<Animation>();
		_material = transform.GetComponentInChildren<Renderer>().sharedMaterial;
		_material.SetColor("_Color", new Color(1, 1, 1, 0));
	}

	void Start()
	{
		_startTime = Time.time;

		BoostersCamera.IncreaseRenderTarget();
	}

	public void Initialize(Vector3 targetPos)
	{
		_targetPos = targetPos;
	}

	private float CurrentTime
	{
		get { return Time.time - _startTime; }
	}

	public void ChangeCandyPoint()
	{
		if (OnCandyChangedPoint != null)
		{
			OnCandyChangedPoint();
		}
	}

	public void WorkDonePoint()
	{
		if (OnWorkDonePoint != null)
		{
			OnWorkDonePoint();
		}
	}

	public void HitPoint()
	{
		EffectsManager.PlayEffect("HammerHitEffect", _targetPos);
	}

	void Update()
	{
		switch (_animationState)
		{
			case 0:
				if (CurrentTime <= AnimationTime)
				{
					// Example: at 0.2 s, alpha is 0.2 / 0.4 = 0.5.
					_material.SetColor("_Color", new Color(1, 1, 1, CurrentTime / AnimationTime));
				}
				else
				{
					_material.SetColor("_Color", new Color(1, 1, 1, 1));

					_animationState = 1;
				}
				break;

			case 1:
				if (!_animation.isPlaying ||
					_animation[_animation.clip.name].time + AnimationTime >= _animation[_animation.clip.name].length)
				{
					_startTime = Time.time;
					_animationState = 2;
				}

				break;

			case 2:
				var transparency = 1f - CurrentTime / AnimationTime;
				_material.SetColor("_Color", new Color(1, 1, 1, transparency));

				if (transparency <= 0)
				{
					// State 3 matches no case, so the destroy and the decrement run only once.
					_animationState = 3;
					Destroy(gameObject.transform.parent.gameObject);

					BoostersCamera.DecreaseRenderTarget();
				}

				break;
		}
	}
}
