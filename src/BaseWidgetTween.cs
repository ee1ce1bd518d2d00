/*
 * Holds a widget animation's target and timing and turns tween completion into the open and close
 * callbacks passed to SetData. The target overload must run first, because it creates EventOpen
 * and EventClose. The timing overload sets duration, hide factor, the three points and easing.
 * Here Show and Hide call the callbacks at once; subclasses start a tween and attach EventOpen or
 * EventClose to its onFinished.
 */
using System;
using UnityEngine;

/// <summary>
/// Базовый класс анимаций для виджетов.
/// </summary>
public class BaseWidgetTween : IWidgetTween {
    protected UITweener Tween;

    protected GameObject Target;

    protected float Time;
    /// <summary>
    /// Subclasses run the hide animation for Time multiplied by this factor.
    /// </summary>
    protected float TimeFactor;

    protected Vector3 PointStart;
    protected Vector3 PointTarget;
    protected Vector3 PointFinish;

    protected UITweener.Method Method;
    
    protected EventDelegate EventOpen;
    protected EventDelegate EventClose;

    private Action _open;
    private Action _close;

    public virtual void SetData(GameObject target, Action open, Action close) {

        Target = target;
        _open = open;
        _close = close;
        EventOpen = new EventDelegate(Open);
        EventClose = new EventDelegate(Close);
    }

    public void SetData(float time, float timeFactor, Vector3 pointStart, Vector3 pointTarget, Vector3 pointFinish, UITweener.Method method = UITweener.Method.EaseIn)
    {
        Time = time;
        TimeFactor = timeFactor;
        Method = method;
        
        PointStart = pointStart;
        PointTarget = pointTarget;
        PointFinish = pointFinish;
    }

    public virtual void Show() {
        Open();
    }

    /// <summary>
    /// Detaches itself from the tween before calling back, so the open callback fires once per
    /// Show.
    /// </summary>
    private void Open() {
        if (Tween != null) {
            Tween.RemoveOnFinished(EventOpen);
        }

        if (_open != null) {
            _open();
        }
    }

    public virtual void Hide()
    {
        Close();
    }

    private void Close()
    {
        if (Tween != null) {
            Tween.RemoveOnFinished(EventClose);
        }
        
        if (_close != null) {
            _close();
        }
    }
    
    public virtual void Destroy() {
        if (Tween != null) {
            Tween.RemoveOnFinished(EventOpen);
            Tween.RemoveOnFinished(EventClose);
            Tween = null;
        }
        Target = null;
        _open = null;
        _close = null;
        EventOpen.Clear();
        EventClose.Clear();
        EventOpen = null;
        EventClose = null;
    }
}
