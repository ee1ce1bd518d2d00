/*
 * Ice cell view that flashes a highlight at random points inside its bounds every 5 to 7 seconds
 * by default. On destroy it plays a sound and an effect, then removes the object after
 * DestroyIceTimeout (0.2 s).
 */
using System.Collections;
using UnityEngine;

public class IceCellView : BaseCellView {
	public const float HighlightBoundsPercent = 0.8f;
	public const float DestroyIceTimeout = 0.2f;
	public float MinHighlightEffectDelay = 5;
	public float MaxHighlightEffectDelay = 7;

	private Bounds _bounds;

	private void Awake() {
		base.Awake();
		// The renderer bounds are read once at Awake, so highlight offsets use the size at that
		// moment.
		_bounds = GetComponent<Renderer>().bounds;
	}

	private void Start() {
		StartCoroutine("PlayHighlightEffectCycle");
		// One highlight plays immediately; the coroutine adds the later ones.
		PlayHighlightEffect();
	}

	private void OnDestroy() {
		StopCoroutine("PlayHighlightEffectCycle");
	}

	public override void Destroy() {
		GameSoundsManager.PlayRemoveIceEffect();

		EffectsManager.PlayEffect("IceDestroyEffect", transform.position - new Vector3(0, 0, 0.1f));

		TaskManager.Instance.AddTask(new GameFieldActionTask(delegate {
			Destroy(gameObject);
		}), DestroyIceTimeout);
	}
	
	private IEnumerator PlayHighlightEffectCycle() {
		while (true) {
			yield return new WaitForSeconds(Random.Range(MinHighlightEffectDelay, MaxHighlightEffectDelay));

			PlayHighlightEffect();
		}
	}

	private void PlayHighlightEffect() {
		// Offsets stay inside the central 80% of the bounds; a width of 2 gives x between -0.8 and
		// 0.8. The effect sits 0.1 lower on z.
		float xPos = Random.Range(-_bounds.size.x/2, _bounds.size.x/2)*HighlightBoundsPercent;
		float yPos = Random.Range(-_bounds.size.y/2, _bounds.size.y/2)*HighlightBoundsPercent;
		EffectsManager.PlayEffect("IceHighlightEffect", transform.position - new Vector3(xPos, yPos, 0.1f));
	}
}
