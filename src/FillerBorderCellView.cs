/*
 * Border cell view that sets its destroy clip as the default animation clip before the base
 * destroy, which plays that clip when the flag is set.
 */
using UnityEngine;

public class FillerBorderCellView : BaseCellView {
    [SerializeField] private AnimationClip _destroyAnimationClip;

    public override void Destroy() {
        animation.clip = _destroyAnimationClip;

        base.Destroy();
    }
}
