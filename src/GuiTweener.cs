/*
 * GuiAnimator that drives a UITweener found on this object or a child, applies its own curve and
 * plays it forward or in reverse according to Direction. A forward play activates ActiveTargetPlay
 * at the start, and a reverse play deactivates ActiveTargetFinish when the tween finishes. A
 * caller's callback is hooked to the finish through the base OnFinish delegate.
 */
using System;
using System.Linq;
using UnityEngine;

public class GuiTweener : GuiAnimator
{
    [SerializeField]
    private AnimationCurve _curve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    public GameObject ActiveTargetPlay;
    public GameObject ActiveTargetFinish;

    private UITweener _current;

    private EventDelegate _finishSetActive;

    private void Awake()
    {
        _current = GetComponent<UITweener>();

        if (_current == null)
        {
            _current = GetComponentInChildren<UITweener>();
        }

        // Built only in this case, because only a reverse play with a finish target subscribes it.
        if (ActiveTargetFinish != null && Direction == AnimationOrTween.Direction.Reverse)
        {
            _finishSetActive = new EventDelegate(FinishSetActive);
        }
    }

    public override void Play(Action<GuiAnimator> callback = null)
    {
        // A fresh list drops subscribers left by earlier plays before this play adds its own.
        _current.onFinished = new System.Collections.Generic.List<EventDelegate>();
        _current.animationCurve = _curve;
        _current.Play(Direction == AnimationOrTween.Direction.Forward);
        
        if (ActiveTargetPlay != null && Direction == AnimationOrTween.Direction.Forward) ActiveTargetPlay.SetActive(true);
        if (ActiveTargetFinish != null && Direction == AnimationOrTween.Direction.Reverse) _current.onFinished.Add(_finishSetActive);

        if (callback == null) return;
        base.Play(callback);
        _current.onFinished.Add(OnFinish);
    }

    private void FinishSetActive()
    {
        _current.RemoveOnFinished(_finishSetActive);
        ActiveTargetFinish.SetActive(false);
    }

    protected override void Finish()
    {
        base.Finish();
        _current.RemoveOnFinished(OnFinish);
    }
}
