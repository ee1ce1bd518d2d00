/*
 * Runs a DestroyItemsCommand by waiting for its Timeout and then choosing a removal sub-work from
 * the command's source type. Before the sub-work exists, ProcessWork only checks the timeout.
 * Afterwards it forwards each frame to the sub-work, and IsDone and CloseWork follow it. Several
 * source types also lower a combo goal by one when their sub-work starts.
 */
using UnityEngine;

public class DestroyItemsWork : BaseFieldWork {

    private BaseRemoveCandiesSubWork _removeCandiesSubWork;
    private DestroyItemsCommand _commands;
    private float _startCommandTime;

    public DestroyItemsWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command) {
        _commands = command;
        // The timeout is measured from construction.
        _startCommandTime = Time.time;
        // A zero or negative timeout starts at once; otherwise the first frame whose elapsed time
        // reaches Timeout starts it.
        if (command.Timeout <= 0) {
            StartSubWork();
        }
    }

    public void StartSubWork() {
        // A command without a source is an ordinary match.
        if (_commands.Source == null) {
            _removeCandiesSubWork = new DefaultRemoveCandiesSubWork(_fieldView, _commands);
            return;
        }

        // A source type not listed here leaves the sub-work null, so IsDone stays false and
        // ProcessWork calls StartSubWork again on every frame.
        switch (_commands.Source.SourceType) {
            
            case DestroyItemsCommand.RemoveSources.Twist:
                _removeCandiesSubWork = new TwistRemoveCandiesSubWork(_fieldView, _commands);
            break;
            case DestroyItemsCommand.RemoveSources.DoubleTwist:
                // DoubleTwist and CrossTwist share the ring work and differ only in how many
                // column rings are cleared at once, one or two.
                _removeCandiesSubWork = new CrossTwistRemoveCandiesSubWork(_fieldView, _commands, 1);
                EventsBus.Publish(new UpdateTargetsEvent(TargetType.TwistTwist, -1));
            break;
            case DestroyItemsCommand.RemoveSources.CrossTwist:
                _removeCandiesSubWork = new CrossTwistRemoveCandiesSubWork(_fieldView, _commands, 2);
                EventsBus.Publish(new UpdateTargetsEvent(TargetType.TwistBear, -1));
            break;
            case DestroyItemsCommand.RemoveSources.Cross:
                _removeCandiesSubWork = new CrossRemoveCandiesSubWork(_fieldView, _commands);
                var options = (int)_commands.Source.AdditionalData;
                // Only an AdditionalData value above 1 counts toward the bear-bear goal.
                if (options > 1) {
                    EventsBus.Publish(new UpdateTargetsEvent(TargetType.BearBear, -1));
                }
            break;
            case DestroyItemsCommand.RemoveSources.JockerSerias:
                _removeCandiesSubWork = new JockerSeriasRemoveCandiesSubWork(_fieldView, _commands);
            break;
            case DestroyItemsCommand.RemoveSources.JockerAll:
                _removeCandiesSubWork = new JockerAllRemoveCandiesSubWork(_fieldView, _commands);
            break;
            case DestroyItemsCommand.RemoveSources.JockerChange:
                _removeCandiesSubWork = new JockerChangeCandiesSubWork(_fieldView, _commands);
            break;
            case DestroyItemsCommand.RemoveSources.Basket:
                _removeCandiesSubWork = new BasketRemoveCandiesSubWork(_fieldView, _commands);
            break;

            case DestroyItemsCommand.RemoveSources.BeeSingle:
                _removeCandiesSubWork = new BeeSingleRemoveCandiesSubWork(_fieldView, _commands);
                break;
            case DestroyItemsCommand.RemoveSources.BeeLine:
                _removeCandiesSubWork = new BeeLineRemoveCandiesSubWork(_fieldView, _commands);
                EventsBus.Publish(new UpdateTargetsEvent(TargetType.BeeTwist, -1));
                break;
            case DestroyItemsCommand.RemoveSources.BeeBoom:
                _removeCandiesSubWork = new BeeSquareRemoveCandiesSubWork(_fieldView, _commands);
                EventsBus.Publish(new UpdateTargetsEvent(TargetType.BeeCross, -1));
                break;
            case DestroyItemsCommand.RemoveSources.HiveBooster:
                _removeCandiesSubWork = new BeeHiveRemoveCandiesSubWork(_fieldView, _commands);
                break;
        }
    }

    public override string ToString() {
        // Appends the sub-work's text, which is empty while none exists.
        return base.ToString() + ":" + _removeCandiesSubWork;
    }

    public override void ProcessWork() {
        if (_removeCandiesSubWork == null) {
            if (Time.time - _startCommandTime >= _commands.Timeout) {
                StartSubWork();
            }
        } else {
            _removeCandiesSubWork.ProcessWork();
        }
    }

    public override void CloseWork() {
        if (_removeCandiesSubWork != null){
            _removeCandiesSubWork.CloseWork();
        }
    }

    public override bool IsDone {
        get {
            // False until a sub-work has been created, even when the command lists nothing.
            return _removeCandiesSubWork != null && _removeCandiesSubWork.IsDone;
        }
    }
}
