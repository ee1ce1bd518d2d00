/*
 * Scale-tween wrapper for a plain GameObject. Start registers a finish listener, and Finish
 * invokes the callback before it detaches that listener and clears its references.
 */
using System;

using UnityEngine;
using DG.Tweening;


public class BaseTween
{
    protected GameObject Target;
    protected UITweener Tween;
    protected EventDelegate EventCallback;
    protected Action<GameObject> Callback;

    public BaseTween()
    {
        EventCallback = new EventDelegate(Finish);
    }

    public virtual void Start(GameObject target, float delay, float time, Vector3 finish, AnimationCurve animationCurve,
        Action<GameObject> callback = null, UITweener.Method method = UITweener.Method.EaseIn)
    {
        Target = target;
        Callback = callback;

        // On a GameObject, Target.gameObject returns the object itself.
        Tween = TweenManager.TweenScaleStart(Target.gameObject, method, time, finish);
        Tween.onFinished.Add(EventCallback);
        Tween.delay = delay;
        Tween.animationCurve = animationCurve;
        Tween.ignoreTimeScale = false;
    }

    private void Finish()
    {
        // The callback runs while Tween, Target and Callback are still set, so it sees this
        // tween's state intact.
        if(Callback != null)
        {
            Callback(Target);
        }

        Tween.onFinished.Remove(EventCallback);
        EventCallback.Clear();
        EventCallback = null;
        Callback = null;
        Tween = null;
        Target = null;
    }
}
