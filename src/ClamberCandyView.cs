/*
 * Climbing candy view with a light made of a start sprite and a tiled sprite. StartClamberMovingUp
 * detaches both lights to the candy's parent and records the tile size. ProcessClamberMovingUp
 * grows the tile height by up to 158 units, and EndClamberMovingUp applies the full growth and
 * reattaches the lights. On destroy, the view is returned to the pool only after its disappear
 * animation stops.
 */
using System;
using UnityEngine;

public class ClamberCandyView : BaseColoredCandyView {
    private tk2dSprite _lightStart;
    private tk2dTiledSprite _lightTile;

    private Vector2 _startMovingUpTileSize;

    protected virtual void Awake() {
        base.Awake();

        _lightStart = transform.Find("LightStart").GetComponent<tk2dSprite>();
        _lightTile = transform.Find("LightTile").GetComponent<tk2dTiledSprite>();
    }

    public override void DestroyCandy(bool withEffects = true) {
        DestroyAggregatedCandy(withEffects);

        animation.Play("ClamberCandyDisappearAnimation");
        AddLoadAction(delegate {
                // The pool key is the clamber folder path plus the object's name.
                ObjectsPool.Instance.FreeObject(gameObject, "Prefabs/Candy/Clambers/" + gameObject.name);
            },
            delegate {
                return !animation.isPlaying;
            });
    }

    public override bool UseDefaultMatchEffect {
        get {
            return false;
        }
    }

    public void StartClamberMovingUp() {
        // Reparenting to the candy's parent stops the lights from following the candy's transform
        // during the climb.
        _lightStart.transform.parent = transform.parent;
        _lightTile.transform.parent = transform.parent;
        _startMovingUpTileSize = _lightTile.dimensions;
    }

    public void ProcessClamberMovingUp(float donePercent) {
        // Growth is measured from the recorded size: halfway with a start of (10, 20) gives (10,
        // 99). The tile is rebuilt after each change.
        _lightTile.dimensions = _startMovingUpTileSize + new Vector2(0, 158*donePercent);
        _lightTile.Build();
    }

    public void EndClamberMovingUp() {
        // The full 158 units are applied before the lights are reattached to the candy.
        ProcessClamberMovingUp(1);
        _lightStart.transform.parent = transform;
        _lightTile.transform.parent = transform;
    }

    public void Rebuild() {
        _lightTile.ForceBuild();
    }

    public override void Appear(Action<ICandyView> onComplete) {
        AppearWithAnimation(onComplete, "ClamberCandyAppearAnimation");
    }
}
