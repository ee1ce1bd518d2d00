/*
 * Drives a scale tween on a candy view's game object and reports when it ends. Start registers one
 * finish listener on the tween. Finish detaches that listener, drops every stored reference, and
 * then hands the original target to the caller's callback.
 */
using System;

using UnityEngine;
using DG.Tweening;

public class BaseCandyTween : ICandyTween
{
    protected ICandyView Target;
    protected UITweener Tween;
    protected EventDelegate EventCallback;
    protected Action<ICandyView> Callback;

    public BaseCandyTween()
    {
        EventCallback = new EventDelegate(Finish);
    }

    public virtual void Start(ICandyView target, float delay, float time, Vector3 finish, AnimationCurve animationCurve,
        Action<ICandyView> callback = null, UITweener.Method method = UITweener.Method.EaseIn)
    {
        Target = target;
        Callback = callback;

        Tween = TweenManager.TweenScaleStart(Target.gameObject, method, time, finish);
        Tween.onFinished.Add(EventCallback);
        Tween.animationCurve = animationCurve;
        Tween.delay = delay;
        // False makes the tween follow Time.timeScale, so setting the time scale to zero halts it.
        Tween.ignoreTimeScale = false;
    }

    private void Finish()
    {
        // These are copied to locals so cleanup finishes before the callback runs, and the
        // callback still receives the target even though the field is already null.
        Action<ICandyView> callback = Callback;
        ICandyView target = Target;

        Tween.onFinished.Remove(EventCallback);
        EventCallback.Clear();
        EventCallback = null;
        Callback = null;
        Tween = null;
        Target = null;

        if (callback != null)
        {
            callback(target);
        }
    }
}
