/*
 * Fades in the shared material of the first child Renderer, lets the hammer clip play, then fades
 * out and destroys the parent. RemoveCandyPoint and HitCandyPoint relay to their events. Alpha
 * starts at 0 in Awake. Start stamps the fade clock and increments the BoostersCamera
 * render-target count, which is decremented when the fade-out ends.
 */
using System;

using UnityEngine;

// ReSharper disable once CheckNamespace
public class HammerEffect : MonoBehaviour
{
	public event Action OnCandyRemovedPoint;

	public event Action OnCandyHitPoint;

	private const float AnimationTime = 0.4f;

	private Material _material;
	
	private float _startTime;
	private Animation _animation;

	private int _animationState;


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

	private float CurrentTime
	{
		get { return Time.time - _startTime; }
	}

	public void RemoveCandyPoint()
	{
		if (OnCandyRemovedPoint != null)
		{
			OnCandyRemovedPoint.Invoke();
		}
	}

	public void HitCandyPoint()
	{
		if (OnCandyHitPoint != null)
		{
			OnCandyHitPoint.Invoke();
		}
	}

	void Update()
	{
		switch (_animationState)
		{
			case 0:
				//Уменьшение прозрачности
				if (CurrentTime <= AnimationTime)
				{
					_material.SetColor("_Color", new Color(1, 1, 1, CurrentTime / AnimationTime));
				}
				else
				{
					_material.SetColor("_Color", new Color(1, 1, 1, 1));

					_animationState = 1;
				}
				break;

			case 1: //Анимация руки
				// Starting the fade-out 0.4 s before the clip's end makes the fade overlap the
				// clip's last 0.4 s.
				if (!_animation.isPlaying ||
					_animation[_animation.clip.name].time + AnimationTime >= _animation[_animation.clip.name].length)
				{
					_startTime = Time.time;
					_animationState = 2;
				}

				break;

			case 2: //Увеличение прозрачности
				// Example: 0.1 s into the fade, alpha is 1 - 0.25 = 0.75.
				var transparency = 1f - CurrentTime / AnimationTime;
				_material.SetColor("_Color", new Color(1, 1, 1, transparency));

				if (transparency <= 0)
				{
					_animationState = 3;
					Destroy(gameObject.transform.parent.gameObject);

					BoostersCamera.DecreaseRenderTarget();
				}

				break;
		}
	}
}
