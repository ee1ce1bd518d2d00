/*
 * Jelly cell view that plays the jelly removal sound before the base destroy.
 */
using UnityEngine;

public class JellyCellView : BaseCellView {
    public override void Destroy() {
        GameSoundsManager.PlayRemoveJellyEffect();
        base.Destroy();
    }
}
