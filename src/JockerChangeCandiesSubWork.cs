/*
 * A jocker first removes the command's indexes one per step, then swaps the candies listed in
 * AdditionalData for new ones, one per step with a rainbow effect. The first step waits 0.25
 * seconds and each later step 0.1 seconds. Each new view reports through OnCandyAdded, and the
 * base jocker removal and completion wait until every swap has reported. The type in
 * AdditionalData2 picks which combo goal, if any, is lowered.
 */
using System.Collections.Generic;
using UnityEngine;

public class JockerChangeCandiesSubWork : BaseJockerRemoveCandiesSubWork {

    private int _currentChanged;
    private readonly int _totalToChange;
    private List<Index2D> _indexesToRemove;
    private List<KeyValuePair<Index2D, ICandy>> _candiesToChange;
    private float _timeout;
    private int _currentIndexToChange;
    private int _currentIndexToRemove;

    public JockerChangeCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command) {
        _candiesToChange = command.Source.AdditionalData as List<KeyValuePair<Index2D, ICandy>>;
        _totalToChange = _candiesToChange.Count;
        _indexesToRemove = AllIndexesToProcess(null, null);
        _timeout = 0.25f;
        System.Type changedType = command.Source.AdditionalData2 as System.Type;
        if(changedType == typeof(TwistCandy)) {
            EventsBus.Publish(new UpdateTargetsEvent(TargetType.TwistJocker, -1));
        } else if (changedType == typeof(CrossCandy)) {
            EventsBus.Publish(new UpdateTargetsEvent(TargetType.BearJocker, -1));
        }
    }

    private void RemoveNextWithEffect() {
        while (_currentIndexToRemove < _indexesToRemove.Count &&
            !RemoveCandyWithEffectIfExists(_indexesToRemove[_currentIndexToRemove++])) ;
        _timeout = 0.1f;
    }

    private void ChangeCandyWithEffect(Index2D index, ICandy newCandy) {
        PlayRainbowEffect(index, () => {
            ChangeCandyAtIndex(index, newCandy);
        });
    }

    private void ChangeNextCandy() {
        // Both arguments read the same entry, because the post-increment takes effect only after
        // the Value is read.
        ChangeCandyWithEffect(_candiesToChange[_currentIndexToChange].Key, _candiesToChange[_currentIndexToChange++].Value);
        _timeout = 0.1f;
    }

    protected void ChangeCandyAtIndex(Index2D index, ICandy newCandy) {
        var candyToChange = _fieldView.CandyViews.GetItem(index);
        if(candyToChange == null) {
            // A swap needs an existing view at the index; an empty slot throws.
            throw new System.Exception("Can't cnange empty item!");
        }
        EffectsManager.PlayEffect("SimpleDesroyEffect", (Vector3)GameFieldHelper.IndexToWorld(index, _fieldView.FieldDimensions, 0, 0));
        // The old view is tweened out and then destroyed, and the new view is requested right away
        // rather than after that tween ends.
        GameTweenManager.Instance.ChangeCandyTween(candyToChange, (view) => {
            view.DestroyCandy(false);
        });
        AddCandyView(_fieldView, index, newCandy, OnCandyAdded);
    }

    public override void ProcessWork() {
        base.ProcessWork();
        // Once both lists are used up, the remaining frames only run the base work while the swaps
        // finish.
        if (_currentIndexToRemove >= _indexesToRemove.Count && _currentIndexToChange >= _candiesToChange.Count) {
            return;
        }
        _timeout -= Time.deltaTime;
        if (_timeout > 0) {
            return;
        }
        if (_currentIndexToRemove < _indexesToRemove.Count) {
            RemoveNextWithEffect();
        } else {
            ChangeNextCandy();
        }
    }

    protected void OnCandyAdded(ICandyView candy) {
        _currentChanged++;
    }

    protected override bool StartRemoveJocker {
        get {
            // The jocker itself goes only after every removal step has run and every new candy has
            // been added.
            return base.StartRemoveJocker && _currentChanged >= _totalToChange && !(_currentIndexToRemove < _indexesToRemove.Count);
        }
    }

    public override bool IsDone {
        get {
            return base.IsDone && !(_currentChanged < _totalToChange);
        }
    }
}
