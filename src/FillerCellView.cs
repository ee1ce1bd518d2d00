/*
 * Filler cell view that is never removed: Destroy only logs an error. InitCellView picks the
 * sprite by type index, so 3 gives "FillerCell3", and rebuilds it.
 */
using UnityEngine;

public class FillerCellView : BaseCellView {
    private const string SpritePrefix = "FillerCell";

    private int _typeIndex;

    public override void Destroy() {
        Debug.LogError("Filler cell can't be destroyed!");
    }

    public void InitCellView(int fillerTypeIndex) {
        _typeIndex = fillerTypeIndex;

        var sprite = GetComponent<tk2dSprite>();
        sprite.SetSprite(SpritePrefix + fillerTypeIndex);
        sprite.Build();
    }
}
