/*
 * Moves a plain GameObject rather than a candy view. Both entry points store the target and
 * callback, start a position tween through TweenManager, hook the base EventCallback to its
 * finish, and apply the curve while respecting the time scale. They differ only in that
 * StartWithPath passes through the intermediate points before finish. GameTweenManager uses the
 * path form for the bee and clamber arcs and the plain form for straight moves.
 */
using System;

using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Tween describes Moving of target object
/// Change target objects position
/// </summary>
public class MoveTween : BaseTween {

    #region ITweenCommand implementation

    public override void Start(GameObject target, float delay, float time, Vector3 finish, AnimationCurve animationCurve, Action<GameObject> callback = null, UITweener.Method method = UITweener.Method.EaseIn) {
        Target = target;
        Callback = callback;
        Tween = TweenManager.TweenPositionStart(target, method, delay, time, finish);
        Tween.onFinished.Add(EventCallback);
        Tween.animationCurve = animationCurve;
        Tween.ignoreTimeScale = false;
	}

    public void StartWithPath(GameObject target, float delay, float time, Vector3 finish, IEnumerable<Vector3> intermediatePoints, AnimationCurve animationCurve, Action<GameObject> callback = null, UITweener.Method method = UITweener.Method.EaseIn) {
        Target = target;
        Callback = callback;
        Tween = TweenManager.TweenPathPositionStart(target, method, delay, time, finish, intermediatePoints);
        Tween.onFinished.Add(EventCallback);
        Tween.animationCurve = animationCurve;
        Tween.ignoreTimeScale = false;
    }
  
    #endregion	
}
