/*
 * Waits a quarter second, then in a single frame removes every command index with the jocker
 * effect and activates each effect index listed in AdditionalData. The base jocker removal and
 * completion are held back until that frame has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class JockerAllRemoveCandiesSubWork : BaseJockerRemoveCandiesSubWork {

    private float _removeTimeout;
    private bool _removingStarted;
    private readonly List<Index2D> _indexesToRemove;

    public JockerAllRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command) {
        _removeTimeout = 0.25f;
        // The index list is built once at construction from the command's candy and cell indexes.
        _indexesToRemove = AllIndexesToProcess(null, null);
    }

    public override void ProcessWork() {
        base.ProcessWork();
        if (_removingStarted) {
            return;
        }
        _removeTimeout -= Time.deltaTime;
        if (_removeTimeout > 0) {
            return;
        }
        foreach (var index in _indexesToRemove) {
            RemoveCandyWithEffectIfExists(index);
        }
        var effectsToPlay = (List<Index2D>)Command.Source.AdditionalData;
        foreach (var effectIndex in effectsToPlay) {
            ActivateCandyWithEffect(effectIndex);
        }
        // Once set, later frames skip straight past the timer and only run the base work.
        _removingStarted = true;
    }

    protected override bool StartRemoveJocker {
        get {
            return base.StartRemoveJocker && _removingStarted;
        }
    }

    public override bool IsDone {
        get {
            return base.IsDone && _removingStarted;
        }
    }
}
