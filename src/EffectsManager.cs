/*
 * Spawns pooled effect prefabs from Prefabs/Effects and returns them to the pool when their
 * AnimatedEffectController reports completion.
 */
using System;

using UnityEngine;

// ReSharper disable once CheckNamespace
public static class EffectsManager
{
	public static AnimatedEffectController PlayEffect(string effectName, Vector3 position, Action<GameObject> initializeEffect = null)
	{
		var effectGO = ObjectsPool.Instance.GetObject("Prefabs/Effects/" + effectName);

		if (initializeEffect != null)
		{
			initializeEffect(effectGO);
		}

		var effectController = effectGO.GetComponent<AnimatedEffectController>();

		if (effectController == null)
		{
			Debug.LogWarning("Effect must have component AnimatedEffectController!");
			effectController = effectGO.AddComponent<AnimatedEffectController>();
		}

		// The handler unsubscribes itself before freeing the object, so a reused pooled object
		// does not pile up handlers from earlier completed plays.
		effectController.AnimationComplete += OnAnimationComplete;

		// Deactivating and then reactivating makes OnDisable and OnEnable run again at the new
		// position for a reused object.
		effectGO.SetActive(false);
		effectGO.transform.position = position;
		effectGO.SetActive(true);

		return effectController;
	}

	private static void OnAnimationComplete(AnimatedEffectController effectController)
	{
		
		effectController.AnimationComplete -= OnAnimationComplete;
		ObjectsPool.Instance.FreeObject(effectController.gameObject);

	}
}
