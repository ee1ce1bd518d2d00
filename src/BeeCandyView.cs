/*
 * Bee candy view that returns itself to the object pool instead of being destroyed, and appears
 * through its own animation.
 */
using System;

public class BeeCandyView : BaseColoredCandyView
{
    protected new void Awake()
    {
        base.Awake();        
    }

    public override void DestroyCandy(bool withEffects = true)
    {
        DestroyAggregatedCandy(withEffects);

        ObjectsPool.Instance.FreeObject(gameObject, "Prefabs/Candy/Bee/" + gameObject.name);
    }

    public override void Appear(Action<ICandyView> onComplete)
    {
        AppearWithAnimation(onComplete);
    }
}
