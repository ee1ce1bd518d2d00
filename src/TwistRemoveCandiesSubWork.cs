/// <summary>
/// Removes a twist's items in rings outward from the source index. Ring zero goes at construction,
/// ring one after TwistRemovingTimeout and each further ring after TwistRemovingDelay, until the
/// limit from CalcMaxPositionFormTwist is passed. Completion waits for both the last ring and the
/// base removal counters.
/// </summary>
public class TwistRemoveCandiesSubWork : BaseGroupedRemoveCandiesSubWork {

    private int _nextPositionFromTwist;
    private int _maxPositionFromTwist;
    private float _timeoutToRemove;

    public TwistRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command) {
        _maxPositionFromTwist = CalcMaxPositionFormTwist(Command.Source.SourceIndex);
        RemoveCandiesAndCellsInPositonFromSource(Command.Source.SourceIndex, 0);
        // Ring zero is already done, so the count resumes at one.
        _nextPositionFromTwist = 1;
        _timeoutToRemove = FieldSettings.TwistRemovingTimeout;
    }

    public override void ProcessWork() {
        base.ProcessWork();
        // With no ring beyond zero the limit is already passed, and only the base work runs.
        if (_nextPositionFromTwist > _maxPositionFromTwist) {
            return;
        }
        _timeoutToRemove -= UnityEngine.Time.deltaTime;
        if (_timeoutToRemove > 0) {
            return;
        }
        RemoveCandiesAndCellsInPositonFromSource(Command.Source.SourceIndex, _nextPositionFromTwist);
        _timeoutToRemove = FieldSettings.TwistRemovingDelay;
        _nextPositionFromTwist++;
    }

    public override bool IsDone {
        get {
            return base.IsDone && _nextPositionFromTwist > _maxPositionFromTwist;
        }
    }
}
