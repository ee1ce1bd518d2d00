/*
 * Removes a command's items in timed square rings around the source index. Each ring is split into
 * a column pass (left and right edges) and a row pass (top and bottom edges). Both limits are the
 * largest Chebyshev distance from the source to any listed candy or cell. The constructor clears
 * the first firstBlowRadius column passes at once. ProcessWork then runs every row pass from
 * distance zero, followed by the remaining column passes, one pass per timeout.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CrossTwistRemoveCandiesSubWork : BaseRemoveCandiesSubWork {

    private int _nextYPositionFromTwist;
    private int _nextXPositionFromTwist;
    private int _maxYPositionFromTwist;
    private int _maxXPositionFromTwist;
    private float _timeoutToRemove;

    public CrossTwistRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command, int firstBlowRadius) : base(fieldView, command) {
        CalcMaxPositionFormSource();
        for (int i = 0; i < firstBlowRadius; i++) {
            RemoveCandies(i, true);
        }
        // Overrides the delay set by RemoveCandies, so the first timed pass waits
        // CrossTwistBlowTime.
        _timeoutToRemove = FieldSettings.CrossTwistBlowTime;
    }

    private void CalcMaxPositionFormSource() {
        Index2D sourceIndex = Command.Source.SourceIndex;
        Command.CandyIndexes.ForEach((index) => {
            UpdateMaxPositionFromSource(index, sourceIndex);
        });
        Command.CellsToRemove.ForEach((record) => {
            UpdateMaxPositionFromSource(record.Key, sourceIndex);
        });
    }

    private void UpdateMaxPositionFromSource(Index2D index, Index2D sourceIndex) {
        int xDelta = Mathf.Max(Mathf.Abs(index.x - sourceIndex.x), Mathf.Abs(index.y - sourceIndex.y));
        // Both deltas use the same Chebyshev distance max(|dx|,|dy|), so the two limits always end
        // equal. An item at (+3,-1) from the source gives 3 for both.
        int yDelta = Mathf.Max(Mathf.Abs(index.x - sourceIndex.x), Mathf.Abs(index.y - sourceIndex.y));
        if (yDelta > _maxYPositionFromTwist) {
            _maxYPositionFromTwist = yDelta;
        }
        if (xDelta > _maxXPositionFromTwist) {
            _maxXPositionFromTwist = xDelta;
        }
    }

    private void RemoveCandies(int positionFromTwist, bool horisontal) {
        List<Index2D> indexes = IndexesToRemove(positionFromTwist, horisontal);
        if (indexes != null) {
            indexes.ForEach(index => RemoveCandyWithCellsIfExists(index, null));
        }
        // Setting the next position to one past the pass just done is what moves ProcessWork from
        // pass to pass.
        _timeoutToRemove = FieldSettings.CrossTwistRemovingDelay;
        if (horisontal) {
            _nextXPositionFromTwist = positionFromTwist + 1;
        } else {
            _nextYPositionFromTwist = positionFromTwist + 1;
        }
    }

    private List<Index2D> IndexesToRemove(int positionFromTwist, bool horisontal) {
        // Distance zero yields just the source index, even when the command does not list it; the
        // candy step still checks CandyIndexes.
        if (positionFromTwist == 0) {
            var result = new List<Index2D>();
            result.Add(Command.Source.SourceIndex);
            return result;
        }
        Index2D twistIndex = Command.Source.SourceIndex;
        var indexes = Command.CandyIndexes.FindAll((index) => {
            return IndexInPositionFromCandy(positionFromTwist, index, twistIndex, horisontal);
        });
        indexes.AddRange(Command.CellsToRemove.FindAll((pair) => {
            // Cell indexes already found among the candies are skipped so each index is listed
            // once.
            return !indexes.Contains(pair.Key) && IndexInPositionFromCandy(positionFromTwist, pair.Key, twistIndex, horisontal);
        }).Select((pair) => {
            return pair.Key;
        }));
        return indexes;
    }

    private static bool IndexInPositionFromCandy(int deltaPos, Index2D checkIndex, Index2D candyIndex, bool horisontal) {
        int deltaY = Mathf.Abs(checkIndex.x - candyIndex.x);
        int deltaX = Mathf.Abs(checkIndex.y - candyIndex.y);
        // deltaY holds the x difference and deltaX the y difference. With horisontal set, it picks
        // the two columns at x±deltaPos within deltaPos rows; otherwise the two rows at y±deltaPos
        // within deltaPos columns. Corners match both and go to whichever pass runs first.
        return ((deltaY == deltaPos && deltaX <= deltaPos) && horisontal) || deltaX == deltaPos && deltaY <= deltaPos && !horisontal;
    }

    public override void ProcessWork() {
        base.ProcessWork();
        if (_nextYPositionFromTwist > _maxYPositionFromTwist && _nextXPositionFromTwist > _maxXPositionFromTwist) {
            return;
        }
        _timeoutToRemove -= Time.deltaTime;
        if (_timeoutToRemove > 0) {
            return;
        }
        // Row passes run until the Y limit is passed; only then do column passes resume from where
        // the constructor stopped. With radius 1 and limit 2 that is rows 0,1,2, then columns 1,2.
        bool horisontal = _nextYPositionFromTwist > _maxYPositionFromTwist;
        RemoveCandies(horisontal ? _nextXPositionFromTwist : _nextYPositionFromTwist, horisontal);
    }

    public override bool IsDone {
        get {
            return base.IsDone && _nextYPositionFromTwist > _maxYPositionFromTwist && _nextXPositionFromTwist > _maxXPositionFromTwist;
        }
    }
}
