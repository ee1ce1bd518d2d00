/*
 * Filler well candy view that on destroy returns straight to the pool with no aggregated destroy
 * or effects, whatever withEffects says. It appears with the default animation.
 */
using System;

public class FillerWellCandyView : BaseColoredCandyView {
    protected virtual void Awake() {
        base.Awake();
    }

    public override void DestroyCandy(bool withEffects = true) {
        ObjectsPool.Instance.FreeObject(gameObject, "Prefabs/Candy/FillerWell/" + gameObject.name);
    }

    public override void Appear(Action<ICandyView> onComplete) {
		AppearWithAnimation(onComplete);
    }
}
