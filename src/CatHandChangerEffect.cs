/*
 * Relays two named points of a hand animation to event subscribers, and destroys its own
 * GameObject on the first frame its Animation is not playing.
 */
using System;

using UnityEngine;

// ReSharper disable once CheckNamespace
public class CatHandChangerEffect : MonoBehaviour
{
	public event Action OnCandyChangedPoint;
	public event Action OnWorkDonePoint; 

	private Animation _animation;

	void Awake()
	{
		_animation = transform.GetComponent<Animation>();
	}

	public void ChangeCandyPoint()
	{
		if (OnCandyChangedPoint != null)
		{
			OnCandyChangedPoint.Invoke();
		}
	}

	public void WorkDonePoint()
	{
		if (OnWorkDonePoint != null)
		{
			OnWorkDonePoint.Invoke();
		}
	}

	void Update()
	{
		if (!_animation.isPlaying)
		{
			Destroy(gameObject);
		}
	}
}
