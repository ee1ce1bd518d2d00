/*
 * Moves a candy view through a list of intermediate points to finish, with the curve and time
 * scale applied as in the other move tweens; GameTweenManager.MoveCandyTweenWithPath calls it.
 */
using System;

using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Tween describes move candy
/// Change target candyView
/// </summary>
public class PathMoveCandyTween : BaseCandyTween {
    #region ITweenCommand implementation
    /// <summary>
    /// This overload always throws, so only the one taking intermediatePoints can start a tween.
    /// </summary>
    [Obsolete]
    public virtual void Start(ICandyView target, float delay, float time, Vector3 finish, AnimationCurve animationCurve, Action<ICandyView> callback = null, UITweener.Method method = UITweener.Method.EaseIn) {
        throw new Exception("Method is not available in PathMoveCandyTween");
	}

    public void Start(ICandyView target, float delay, float time, Vector3 finish, IEnumerable<Vector3> intermediatePoints, AnimationCurve animationCurve, Action<ICandyView> callback = null, UITweener.Method method = UITweener.Method.EaseIn) {
        Target = target;
        Callback = callback;
        Tween = TweenManager.TweenPathPositionStart(Target.gameObject, method, delay, time, finish, intermediatePoints);
        Tween.onFinished.Add(EventCallback);
        Tween.animationCurve = animationCurve;
        Tween.ignoreTimeScale = false;
    }
    #endregion
}
