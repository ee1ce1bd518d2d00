/*
 * Ordinary candy view that can carry one extra child view. Destroy and Clear both remove that
 * view, and Destroy also returns the candy to the pool under a path built from its name.
 */
using System;
using UnityEngine;

public class OrdynaryCandyView : BaseColoredCandyView {
    private GameObject _additionalView;

    protected virtual void Awake() {
        base.Awake();
    }

    public override void DestroyCandy(bool withEffects = true) {
        DestroyAggregatedCandy(withEffects);

        ObjectsPool.Instance.FreeObject(gameObject, "Prefabs/Candy/Ordinary/" + gameObject.name);

        DestroyAdditionalView();
    }

    public override void Clear() {
        base.Clear();

        DestroyAdditionalView();
    }

    public void DestroyAdditionalView() {
        // The null check and reset make repeated calls harmless.
        if (_additionalView != null) {
            Destroy(_additionalView);
            _additionalView = null;
        }
    }

    public override void Appear(Action<ICandyView> onComplete) {
		AppearWithAnimation(onComplete);
    }

    public void AddAdditionalView(GameObject view) {
        // Any earlier extra view is destroyed first, so at most one is held. The new one is
        // parented at local z -0.01.
        DestroyAdditionalView();

        _additionalView = view;
        view.transform.parent = transform;
        view.transform.localPosition = new Vector3(0, 0, -0.01f);
    }
}
