/*
 * Twist candy view that runs the aggregated destroy and then frees itself to the pool without a
 * path. It appears with the default animation.
 */
using System;

public class TwistCandyView : BaseColoredCandyView {
    protected void Awake() {
        base.Awake();
    }

    public override void DestroyCandy(bool withEffects = true) {
        DestroyAggregatedCandy(withEffects);

        ObjectsPool.Instance.FreeObject(gameObject);
    }

    public override void Appear(Action<ICandyView> onComplete) {
		AppearWithAnimation(onComplete);
    }
}
