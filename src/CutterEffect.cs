/*
 * Raises OnCandyRemovedPoint on request and destroys this object's parent once the child Animation
 * stops playing, so it needs a parent that holds the effect.
 */
using System;

using UnityEngine;

// ReSharper disable once CheckNamespace
public class CutterEffect : MonoBehaviour
{
	public event Action OnCandyRemovedPoint;

	private Animation _animation;

	void Awake()
	{
		_animation = transform.GetComponentInChildren<Animation>();
	}

	public void RemoveCandyPoint()
	{
		if (OnCandyRemovedPoint != null)
		{
			OnCandyRemovedPoint.Invoke();
		}
	}

	void Update()
	{
		if (!_animation.isPlaying)
		{
			Destroy(gameObject.transform.parent.gameObject);
		}
	}
}
