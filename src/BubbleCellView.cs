/*
 * Bubble cell view whose sprite shows its remaining life index. It plays the lock removal sound
 * before the base destroy.
 */
using UnityEngine;

public class BubbleCellView : BaseCellView {
	public int LifeIndex;

	public void InitBubbleView(int lifeIndex) {
		LifeIndex = lifeIndex;
		// Life index 1 or less uses the sprite "Bubble"; index 3 uses "Bubble3".
		GetComponent<tk2dSprite>().SetSprite("Bubble" + (lifeIndex > 1 ? lifeIndex.ToString() : ""));
	}

	public override void Destroy() {
		GameSoundsManager.PlayRemoveLockEffect();
		base.Destroy();
	}
}
