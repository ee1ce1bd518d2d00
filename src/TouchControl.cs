/*
 * Lazily created singleton that passes touch processing for the candy field to a swappable state
 * object and runs the newest subscriber callback each frame. Processing returns null while paused,
 * when there are no touches, or while the field view has active work. Setting State installs a
 * fresh state instance. Start sets Default and finds the field view, so Processing relies on Start
 * having run.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchControl : MonoBehaviour
{
    static TouchControl _instance;
    ITouchControlState _state;
    CandyFieldView _fieldView;

    List<System.Action> _subscribers;

    public delegate bool BoosterControl (Index2D index);

    public static TouchControl Instance {
        get {
            // First access adds the component to the WindowManager's object, and OnDestroy clears
            // the static so a later access creates another one.
            _instance = _instance ?? FindObjectOfType<WindowManager> ().gameObject.AddComponent<TouchControl> ();

            return _instance;
        }
    }

    // Use this for initialization
    void Start ()
    {
        _fieldView = FindObjectOfType<CandyFieldView> ();
        State = StateType.Default;
    }

    void Update ()
    {
        if (Subscribers.Count == 0)
            return;

        // Only the last-added subscriber runs, shadowing the earlier ones.
        Subscribers [Subscribers.Count - 1] ();
    }

    public GameTouchInfo Processing (TouchContolType type)
    {
        if (PauseController.Paused || InputUtils.Touches().Length == 0 || _fieldView.HasActiveWork)
            return null;

        return _state.Processing (type);
    }

    public bool ContainsItem (Index2D index)
    {
        // ContainsIndex checks the index alone, while this also needs a non-null view at that
        // index.
        return _fieldView.CandyViews.Contains (index) && _fieldView.CandyViews.GetItem (index) != null;
    }

    public bool ContainsIndex (Index2D index)
    {
        return _fieldView.CandyViews.Contains (index);
    }

    void OnDestroy ()
    {
        _instance = null;
    }

    public StateType State {
        set {
            switch (value) {
            case StateType.Default:
                _state = new DefaultTouchControl ();
                break;
            case StateType.Tutor:
                _state = new TutorDefaultTouchControl ();
                break;
            case StateType.TutorBooster:
                _state = new TutorBoosterTouchControl ();
                break;
            }
        }
    }

    public enum StateType
    {
        Default,
        Tutor,
        TutorBooster
    }

    public List<System.Action> Subscribers {
        get {
            return _subscribers ?? (_subscribers = new List<System.Action>());
        }
        set {
            if (_subscribers == null)
                _subscribers = new List<System.Action>();
            _subscribers = value;
        }
    }

    protected virtual void DoubleTouch (InputUtils.TouchInfo touch)
    {
    }
}
