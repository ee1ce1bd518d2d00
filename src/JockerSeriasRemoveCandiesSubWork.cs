/*
 * A jocker removes the command's indexes one per step, then activates each candy in AdditionalData
 * one per step. Steps wait 0.25 seconds before the first and JockerSeriasRemoveDelay after that.
 * The jocker-jocker goal is lowered when AdditionalData2 is the JockerCandy type. The base jocker
 * removal and completion wait only for the removals, not for the activations.
 */
using System.Collections.Generic;
using UnityEngine;

public class JockerSeriasRemoveCandiesSubWork : BaseJockerRemoveCandiesSubWork {

    private float _removeTimeout;
    private int _currentIndexToRemove;
    private int _currentIndexToPlayEffect;
    private List<Index2D> _effectsToPlay;
    private List<Index2D> _indexesToRemove;

    public JockerSeriasRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command) {
        _effectsToPlay = command.Source.AdditionalData as List<Index2D>;
        _indexesToRemove = AllIndexesToProcess(null, null);
        _removeTimeout = 0.25f;
        if(command.Source.AdditionalData2 as System.Type == typeof(JockerCandy)) {
            EventsBus.Publish(new UpdateTargetsEvent(TargetType.JockerJocker, -1));
        }
    }

    private void RemoveNextWithEffect() {
        while (_currentIndexToRemove < _indexesToRemove.Count && 
            !RemoveCandyWithEffectIfExists(_indexesToRemove[_currentIndexToRemove++])) ;
        _removeTimeout = FieldSettings.JockerSeriasRemoveDelay;
    }

    private void PlayNextEffect() {
        ActivateCandyWithEffect(_effectsToPlay[_currentIndexToPlayEffect++]);
        _removeTimeout = FieldSettings.JockerSeriasRemoveDelay;
    }

    public override void ProcessWork() {
        base.ProcessWork();
        if (_currentIndexToRemove >= _indexesToRemove.Count && _currentIndexToPlayEffect >= _effectsToPlay.Count) {
            return;
        }
        _removeTimeout -= Time.deltaTime;
        if (_removeTimeout > 0) {
            return;
        }
        // Every removal runs before any effect is activated.
        if (_currentIndexToRemove < _indexesToRemove.Count) {
            RemoveNextWithEffect();
        } else {
            PlayNextEffect();
        }
    }

    protected override bool StartRemoveJocker {
        get {
            return base.StartRemoveJocker && !(_currentIndexToRemove < _indexesToRemove.Count);
        }
    }

    public override bool IsDone {
        get {
            return base.IsDone && !(_currentIndexToRemove < _indexesToRemove.Count);
        }
    }
}
