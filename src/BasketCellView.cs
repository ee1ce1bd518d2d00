/*
 * Basket cell view that plays the first child Animation found at Awake when the candy-eating
 * animation is requested.
 */
using UnityEngine;

public class BasketCellView : BaseCellView {
	private Animation _anim;

	protected void Awake() {
		_anim = transform.GetComponentInChildren<Animation>();
	}

	public void PlayEatCandyAnimation() {
		_anim.Play();
	}
}
