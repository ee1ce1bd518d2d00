/*
 * Bow candy view that returns itself to the object pool on destroy, optionally with sound and two
 * effects. While enabled, it replays its animation at random intervals.
 */
using UnityEngine;

public class BowCandyView : BaseCandyView {
	public float MinAnimationTimeout = 4;
	public float MaxAnimationTimeout = 6;

	public override void DestroyCandy(bool withEffects = true) {
		ObjectsPool.Instance.FreeObject(gameObject, "Prefabs/Candy/Bow/BowCandy");

		if (withEffects) {
			GameSoundsManager.PlayRemoveBowEffect();

			Vector3 pos = transform.position;
			// The two effects are placed 1 and 2 units lower on z than the candy, so each effect
			// has its own depth.
			EffectsManager.PlayEffect("BowExplode", pos - new Vector3(0, 0, 1));
			EffectsManager.PlayEffect("ConfettiParticles", pos - new Vector3(0, 0, 2));
		}
	}

	private void OnEnable() {
		// The coroutine is started and stopped by name, so disabling the object ends the cycle and
		// enabling it again starts a new one.
		StartCoroutine("PlayIdleAnimationCycle");
	}

	private void OnDisable() {
		StopCoroutine("PlayIdleAnimationCycle");
	}
	
	private System.Collections.IEnumerator PlayIdleAnimationCycle()
    {
		while (true)
        {
			// Each play waits a random time between MinAnimationTimeout and MaxAnimationTimeout,
			// which is 4 to 6 seconds by default.
			yield return new WaitForSeconds(Random.Range(MinAnimationTimeout, MaxAnimationTimeout));

			animation.Play();
		}
	}
}
