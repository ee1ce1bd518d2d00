/*
 * Cross candy view that runs the shared aggregated destroy, then returns the object to the pool
 * under a path built from its name. It appears with the default animation.
 */
using System;

public class CrossCandyView : BaseColoredCandyView {
    protected void Awake() {
        base.Awake();
    }

    public override void DestroyCandy(bool withEffects = true) {
        DestroyAggregatedCandy(withEffects);

        ObjectsPool.Instance.FreeObject(gameObject, "Prefabs/Candy/Cross/" + gameObject.name);
    }

    public override void Appear(Action<ICandyView> onComplete) {
		AppearWithAnimation(onComplete);
    }
}
