/*
 * Sends bees from the source index to the targets in AdditionalData. On each attack a twist blast
 * plays there, and candies and cells are then cleared in rings moving outward, one ring per delay.
 * AdditionalData2 picks the horizontal or vertical blow effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeeLineRemoveCandiesSubWork : BaseBeeRemoveCandiesSubWork {

    private int _nextPositionFromTwist;
    private int _maxPositionFromTwist;
    private float _timeoutToRemove;

    private Index2D _targetIndex;

    public BeeLineRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command) {
        
        DestroyItemsCommand.RemoveSource source = command.Source;

        List<Index2D> targets = (List<Index2D>)source.AdditionalData;
        // Only the first target serves as the centre for the later rings.
        _targetIndex = targets[0];
        SpawnBees(source.SourceIndex, targets);
    }

    protected override void OnBeeAttack(Index2D targetIndex) {
        bool horisontal = (bool)Command.Source.AdditionalData2;
        new PlayEffectWork(_fieldView, new PlayEffectCommand(horisontal ? 
            PlayEffectCommand.Effects.TwistHorisontalBlow : 
            PlayEffectCommand.Effects.TwistVerticalBlow, targetIndex, 0));

        _maxPositionFromTwist = CalcMaxPositionFormTwist(targetIndex);
        RemoveCandiesAndCellsInPositonFromSource(targetIndex, 0);
        _nextPositionFromTwist = 1;
        _timeoutToRemove = FieldSettings.TwistRemovingTimeout;
        // ProcessWork starts the ring timer only after every spawned bee has attacked, so bees
        // count as done at attack time here.
        _doneBeesCount++;
    }

    protected override void OnBeeAttackComplete() {
       
    }

    public override void ProcessWork() {
        base.ProcessWork();
        if (_doneBeesCount < _spawnedBeesCount) {
            return;
        }
        if (_nextPositionFromTwist > _maxPositionFromTwist) {
            return;
        }
        // The first ring after the centre waits TwistRemovingTimeout; each later ring waits
        // TwistRemovingDelay.
        _timeoutToRemove -= Time.deltaTime;
        if (_timeoutToRemove > 0) {
            return;
        }
        RemoveCandiesAndCellsInPositonFromSource(_targetIndex, _nextPositionFromTwist);
        _timeoutToRemove = FieldSettings.TwistRemovingDelay;
        _nextPositionFromTwist++;
    }

    public override bool IsDone {
        get {
            return base.IsDone && _nextPositionFromTwist > _maxPositionFromTwist;
        }
    }
}
