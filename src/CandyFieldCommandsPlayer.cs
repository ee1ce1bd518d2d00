/*
 * Runs queued field commands one at a time. When no work is active, each Process call pops the
 * next command from the shared CommandsQueue and turns it into a work object. The work is advanced
 * on every call until it reports done, and then it is closed. A work that runs longer than
 * HangOutTime seconds is logged.
 */
using UnityEngine;

public class CandyFieldCommandsPlayer {
    private readonly ICandyFieldView _fieldView;

    private const float HangOutTime = 10;

    private IFieldWork _activeWork;
    private float _startWorkTime;

    public CandyFieldCommandsPlayer(ICandyFieldView fieldView) {
        _fieldView = fieldView;
    }

    public bool HasActiveWork {
        get {
            // The player counts as busy while a work runs or while the queue still holds commands.
            return _activeWork != null || !CommandsQueue.Instance.IsFree;
        }
    }

    public void Process() {
        if (_activeWork == null) {
            if (CommandsQueue.Instance.IsFree) {
                return;
            }
            _activeWork = FieldWorkRegistry.CreateWorkForCommand(CommandsQueue.Instance.Pop(), _fieldView);
            _startWorkTime = Time.time;
        }

        // A new work is advanced in the same call that creates it. Closing happens on a later
        // call, after IsDone turns true.
        if (!_activeWork.IsDone) {
            _activeWork.ProcessWork();

            ProcessWorkHangOut();
        }
        else {
            _activeWork.CloseWork();
            _activeWork = null;
        }
    }

    private void ProcessWorkHangOut() {
        if (_startWorkTime > 0 && Time.time - _startWorkTime >= HangOutTime) {
            Debug.LogError("Work " + _activeWork + " not stoping more than " + HangOutTime + " secs");
            // Setting the start time to -1 makes the error log only once per work; the next work
            // resets the time.
            _startWorkTime = -1;
        }
    }
}
