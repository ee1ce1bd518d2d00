/*
 * Rainbow jar candy view that shifts the hue of its material every frame and appears with a named
 * animation.
 */
using System;
using UnityEngine;

public class JockerCandyView : BaseCandyView {
    private Material _mat;

    private float _hueShift;

    private const float ShiftPerSecond = -100;

    void Awake() {
        base.Awake();

        // This uses sharedMaterial, so the hue shift reaches every renderer that uses that
        // material.
        _mat = transform.Find("JarRainbow").GetComponent<Renderer>().sharedMaterial;
    }

    public override void DestroyCandy(bool withEffects = true) {
        DestroyAggregatedCandy(withEffects);

        ObjectsPool.Instance.FreeObject(gameObject, "Prefabs/Candy/Jocker/JockerCandy");
    }

    public override void Appear(Action<ICandyView> onComplete) {
        // The callback is wrapped so that a null onComplete is skipped.
        AppearWithAnimation(delegate(ICandyView view) {
            if (onComplete != null) {
                onComplete(view);
            }
        }, "CandyAppear3Animation");
    }

    void Update() {
        // The shift falls by 100 per second with no wrap; after 2 seconds it is -200.
        _hueShift += ShiftPerSecond*Time.deltaTime;
        _mat.SetFloat("_HueShift", _hueShift);
    }
}
