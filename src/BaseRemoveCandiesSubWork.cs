/*
 * Shared base for the sub-works that take candies and cell layers off the board for a
 * DestroyItemsCommand. Each candy removal raises TotalCandiesToRemove at once and raises
 * RemovedCandiesCount when its removal tween ends. IsDone therefore turns true only after every
 * started candy animation has finished. RemoveCandyWithCellsIfExists joins the cell and candy
 * paths for one index, and AllIndexesToProcess builds the de-duplicated index list that subclasses
 * walk through. Score popups and target-counter events are published as items go.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseRemoveCandiesSubWork : BaseFieldWork {

    protected int RemovedCandiesCount;
    protected int TotalCandiesToRemove;

    protected DestroyItemsCommand Command;

    public BaseRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command) {
        Command = command;
    }

    /// <summary>
    /// Runs when a candy's removal tween ends, or directly when the candy has no default effect. It
    /// destroys the view and counts it as removed.
    /// </summary>
    protected virtual void OnTweenFinished(ICandyView item) {
        item.DestroyCandy(true);
        RemovedCandiesCount++;
    }

    public override bool IsDone {
        get {
            // With nothing removed both counters are zero, so the work reports done at once.
            return RemovedCandiesCount >= TotalCandiesToRemove;
        }
    }

    protected bool RemoveCandyIfExists(Index2D index, string playEffect = null) {
        // Returns false when no view sits at the index, for example after an earlier wave already
        // cleared it.
        ICandyView candyToDestroy = _fieldView.CandyViews.GetItem(index);
        if (candyToDestroy == null) {
            return false;
        }

        if (Command.ScoresForRemovedCandy.ContainsKey(index)) {
            // Only colored candies pass a color to the score popup; every other view passes null.
            CandyColors? color = (candyToDestroy as BaseColoredCandyView == null) ? 
                 (CandyColors?)null : 
                 (candyToDestroy as BaseColoredCandyView).Color;
            PlayScoreEffect(index, Command.ScoresForRemovedCandy[index], color);
        }

        if (playEffect != null && candyToDestroy.UseDefaultMatchEffect) {
            // The effect is placed at the candy's position shifted by -1 on z.
            EffectsManager.PlayEffect(playEffect, candyToDestroy.transform.position - new Vector3(0, 0, 1));
        }

        if (candyToDestroy.UseDefaultMatchEffect) {
            GameTweenManager.Instance.RemoveCandyTween(candyToDestroy, OnTweenFinished);  
        } else {
            // Here the removed counter rises before the total does; the two even out once the
            // total is incremented below.
            OnTweenFinished(candyToDestroy);
        }
        // Clearing the slot at once means a repeat call for the same index finds nothing and
        // returns false, so no candy is counted twice.
        _fieldView.CandyViews.SetItem(index, null);

        TotalCandiesToRemove++;

        UpdateRemoveTargets(candyToDestroy);

        return true;
    }

    protected bool RemoveCandyWithCellsIfExists(Index2D index, string playEffect = null) {
        // Cells are removed whether or not a candy is listed, but the candy only if the command
        // lists its index. The result is true if either step removed something.
        bool result = RemoveCellsAtIndex(index);
        if (Command.CandyIndexes.Contains(index)) {
            result = RemoveCandyIfExists(index, playEffect) || result;
        }
        return result;
    }

    protected bool RemoveCellsAtIndex(Index2D index) {
        // One index may carry several cell layers in CellsToRemove, so every matching record is
        // collected.
        List<KeyValuePair<Index2D, ICell>> records = Command.CellsToRemove.FindAll((pair) => {
            return pair.Key == index;
        });
        if (records.Count <= 0) {
            return false;
        }
        bool result = false;
        records.ForEach((pair) => {
            // The call comes before the OR so every record is processed even after one has
            // succeeded.
            result = RemoveCellIfExists(pair.Key, pair.Value) || result;
        });

        return result;
    }

    protected bool RemoveCellIfExists(Index2D index, ICell cell) {
        ICellView cellView = _fieldView.CellViews.GetItem(index);
        // A cell that is not a child of the cell view is skipped, except a CannonLockCell, which
        // goes ahead regardless.
        if (cellView.GetChild(cell) == null && !(cell is CannonLockCell)) {
            return false;
        }

        if (Command.ScoresForRemovedCells.ContainsKey(index)) {
            // The cell score popup is queued to play 0.3 seconds later instead of right now.
            TaskManager.Instance.AddTask(new GameFieldActionTask(() => {
                PlayScoreEffect(index, Command.ScoresForRemovedCells[index], null);
            }), 0.3f);
        }
        cellView.DestroyChild(cell);


        // Each destroyed cell kind lowers its level goal by one. For locks and gum only cells
        // marked IsRoot count.
        if (cell is JellyCell) {
            EventsBus.Publish(new UpdateTargetsEvent(TargetType.Jelly, -1));
        }
        if (cell is StarJellyCell) {
            EventsBus.Publish(new UpdateTargetsEvent(TargetType.JellyStars, -1));
        }
        if (cell is LockedCell && (cell as LockedCell).IsRoot) {
            EventsBus.Publish(new UpdateTargetsEvent(TargetType.Locks, -1));
        }
        if (cell is IceCell) {
            EventsBus.Publish(new UpdateTargetsEvent(TargetType.Ice, -1));
        }
        if (cell is PopcornCell) {
            EventsBus.Publish(new UpdateTargetsEvent(TargetType.Popcorn, -1));
        }
        if (cell is GumCell && (cell as GumCell).IsRoot) {
            EventsBus.Publish(new UpdateTargetsEvent(TargetType.Gum, -1));
        }

        return true;
    }

    /// <summary>
    /// Starts with the candy indexes in order, appends cell indexes not yet present, drops
    /// exceptIndex, then appends additional targets not yet present. Example: candies [A,B], cells
    /// at B and C, except A, extra [C,D] gives [B,C,D]. An exceptIndex that is also among the
    /// additional targets is added back, because the removal runs first.
    /// </summary>
    protected List<Index2D> AllIndexesToProcess(Index2D? exceptIndex = null, List<Index2D> additionalTargets = null) {
        List<Index2D> indexes = new List<Index2D>();
        indexes.AddRange(Command.CandyIndexes);
        Command.CellsToRemove.ForEach((pair) => {
            if (!indexes.Contains(pair.Key)) {
                indexes.Add(pair.Key);
            }
        });
        if (exceptIndex != null) {
            indexes.Remove(exceptIndex.Value);
        }
        if (additionalTargets != null) {
            additionalTargets.ForEach((index) => {
                if (!indexes.Contains(index)) {
                    indexes.Add(index);
                }
            });
        }
        return indexes;
    }
}
