/*
 * Moves a candy view's GameObject to finish after delay over time, shaped by the given curve, and
 * respects the time scale. On finish the tween calls the base EventCallback, the hook tied to the
 * stored callback. The method defaults to EaseIn, but GameTweenManager always passes Linear.
 */
using System;

using UnityEngine;

/// <summary>
/// Tween describes move candy
/// Change target candyView
/// </summary>
public class MoveCandyTween : BaseCandyTween {
	#region ITweenCommand implementation

	public override void Start(ICandyView target, float delay, float time, Vector3 finish, AnimationCurve animationCurve, Action<ICandyView> callback = null, UITweener.Method method = UITweener.Method.EaseIn) {
        Target = target;
        Callback = callback;
        Tween = TweenManager.TweenPositionStart(Target.gameObject, method, delay, time, finish);
        Tween.onFinished.Add(EventCallback);
        Tween.animationCurve = animationCurve;
        Tween.ignoreTimeScale = false;
	}
	#endregion
}
