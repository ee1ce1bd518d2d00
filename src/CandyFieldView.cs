/*
 * Field view that holds candy and cell view matrices sized by FieldSettings. Every frame it drives
 * the commands player and mirrors its busy state into the level model's view state. While no work
 * runs, it counts down an idle timeout. When the timeout expires, it shows a stored hint or
 * publishes a CheckCombinationsEvent whose callback supplies new hints. A HideHintEvent from the
 * bus resets the timeout, drops the stored hints and queues a stop command for the cells being
 * shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CandyFieldView : AdvancedGameBehaviour, ICandyFieldView {
    private readonly Matrix2D<ICandyView> _candyViews = new Matrix2D<ICandyView>(FieldSettings.Width, FieldSettings.Height);
    private readonly Matrix2D<ICellView> _cellViews = new Matrix2D<ICellView>(FieldSettings.Width, FieldSettings.Height);

    [SerializeField] private Vector2 _fieldDimensions;

    private CandyFieldCommandsPlayer _commandsPlayer;

    private float _checkCombinationsTimeout;
    private const float CheckCombinationsTimeout = 5;

    private List<Index2D> _hintShow;
    private List<KeyValuePair<Index2D, Index2D>> _hints;

    public Matrix2D<ICandyView> CandyViews {
        get {
            return _candyViews;
        }
    }

    public Matrix2D<ICellView> CellViews {
        get {
            return _cellViews;
        }
    }

    public Vector2 FieldDimensions {
        get {
            return _fieldDimensions;
        }
    }

    public bool HasActiveWork {
        get {
            return _commandsPlayer.HasActiveWork;
        }
    }

    private void Awake() {
    }

    private void Start() {
        // The commands player is created here, so HasActiveWork and Update rely on Start having
        // run. The listener added here is removed in OnDestroy.
        _commandsPlayer = new CandyFieldCommandsPlayer(this);

        EventsBus.AddEventListener((typeof(HideHintEvent)), OnHideHint);

        _checkCombinationsTimeout = CheckCombinationsTimeout;

        AppModel.LevelModel.SetViewState(ViewState.Idle);
    }

    private void Update() {
        _commandsPlayer.Process();

        ViewStateProcessing();
        
        // The hint countdown only advances on frames with no queued or running work.
        if (!_commandsPlayer.HasActiveWork) {
            Countdown();
        }
    }

    private void OnDestroy() {
        EventsBus.RemoveEventListener(OnHideHint);
    }

    private void ViewStateProcessing() {
        // Only Idle and TasksPlaying are switched here; any other view state is left as it is.
        switch (AppModel.LevelModel.ViewState) {
            case ViewState.Idle:
                if (_commandsPlayer.HasActiveWork) {
                    AppModel.LevelModel.SetViewState(ViewState.TasksPlaying);
                }
                break;
            case ViewState.TasksPlaying:
                if (!_commandsPlayer.HasActiveWork) {
                    AppModel.LevelModel.SetViewState(ViewState.Idle);
                }
                break;
        }
    }

    public static void FreeField() {
        // Pending GameFieldActionTask delays, which cell views use for delayed effects and
        // removal, are aborted before all pooled objects are returned.
        TaskManager.Instance.AbortAllTasksOfType(typeof(GameFieldActionTask));

        ObjectsPool.Instance.ReturnAllObjectsToPool();
    }

    private void NewHint(List<KeyValuePair<Index2D, Index2D>> hints) {
        _hints = hints;
        OnShowHint();
    }

    /// <summary>
    /// A given list is shown as it is. Otherwise one stored hint pair is picked at random. With no
    /// stored hints, nothing is queued.
    /// </summary>
    public void OnShowHint(List<Index2D> hintShow = null) {
        if (hintShow != null) {
            _hintShow = hintShow;
        } else {
            if (_hints == null || _hints.Count == 0) {
                return;
            }
            KeyValuePair<Index2D, Index2D> hint = _hints[Random.Range(0, _hints.Count)];
            // A pair with equal ends shows one cell: ((2,3),(2,3)) gives [(2,3)], while
            // ((2,3),(3,3)) gives both cells.
            _hintShow = hint.Key == hint.Value ? new List<Index2D> { hint.Key } : new List<Index2D> { hint.Key, hint.Value };
        }
        CommandsQueue.Instance.Push(new HintStartCommand(_hintShow));
    }

    private void OnHideHint(IEvent @event) {
        // Hiding restarts the idle countdown at the full 5 seconds and forces a fresh combination
        // check next time.
        _checkCombinationsTimeout = CheckCombinationsTimeout;
        _hints = null;

        if (_hintShow == null) {
            return;
        }
        CommandsQueue.Instance.Push(new HintStopCommand(_hintShow));
        _hintShow = null;
    }

    private void Countdown() {
        // A timeout at or below zero means a hint was already requested. Counting stays stopped
        // until OnHideHint resets it, and it also pauses while the tutorial popup shows.
        if (TutorManager.Instance.IsTutorPopupShow || _checkCombinationsTimeout <= 0) {
            return;
        }

        _checkCombinationsTimeout -= Time.deltaTime;
        if (_checkCombinationsTimeout > 0) {
            return;
        }

        // With no stored hints asks for combinations through the bus and NewHint receives them;
        // stored hints are cleared on each hide, so they match the current board.
        if (_hints == null) {
            EventsBus.Publish(new CheckCombinationsEvent(NewHint));
        }
        else {
            OnShowHint();
        }
    }

    public bool CellIsFree(int x, int y) {
        // Coordinates outside the field count as free, as does any in-range slot with no cell
        // view. For example, (-1, 0) returns true.
        return x < 0 || y < 0 || x >= FieldSettings.Width || y >= FieldSettings.Height || _cellViews.GetItem(x, y) == null;
    }
}
