/*
 * Upgraded uncolored candy view that returns straight to the pool on destroy, ignoring
 * withEffects, and appears with the default animation.
 */
using System;

public class UncoloredCandyUpgradedView : BaseColoredCandyView {
    public override void DestroyCandy(bool withEffects = true) {
        ObjectsPool.Instance.FreeObject(gameObject, "Prefabs/Candy/Uncolored/" + gameObject.name);
    }

    public override void Appear(Action<ICandyView> onComplete) {
		AppearWithAnimation(onComplete);
    }
}
