/*
 * Removes every candy and cell of the command at once and plays an explosion sized by the int in
 * AdditionalData. It finishes once both the removals and that animation have ended.
 */
using UnityEngine;

public class CrossRemoveCandiesSubWork : BaseGroupedRemoveCandiesSubWork {

    private float _endExplosionTime;

    public CrossRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command) {
        RemoveAllCandiesAndCells(command);
        var options = (int)command.Source.AdditionalData;
        _endExplosionTime = PlayExplosionAnimation(command.Source.SourceIndex, options);
    }

    public override bool IsDone {
        get {
            return base.IsDone && Time.time >= _endExplosionTime;
        }
    }
}
