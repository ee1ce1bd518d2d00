/*
 * Plays a sound and particles when destroyed. While enabled, it replays its idle clip after random
 * waits between the two inspector-set timeouts.
 */
using System.Collections;
using UnityEngine;

// ReSharper disable CheckNamespace

public class PopcornCellView : BaseCellView
{
	public float MinAnimationTimeout = 2.0f;
	public float MaxAnimationTimeout = 6.0f;

	public override void Destroy()
	{
		GameSoundsManager.PlayRemoveMudEffect();
		// The particles are offset by -0.1 on z.
		EffectsManager.PlayEffect("PopcornExplodeParticles", transform.position - new Vector3(0, 0, 0.1f));
		base.Destroy();
	}

	void OnEnable()
	{
		// The coroutine is started by name so that OnDisable can stop it by the same name.
		StartCoroutine("PlayIdleAnimationCycle");
	}

	void OnDisable()
	{
		StopCoroutine("PlayIdleAnimationCycle");
	}

	private IEnumerator PlayIdleAnimationCycle()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(MinAnimationTimeout, MaxAnimationTimeout));
			animation.Play("MudIdleAnimation");
		}
	}
}
