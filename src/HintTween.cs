/*
 * Pulses a candy for a hint: Start scales it back and forth between its current scale and that
 * scale times HintScale, and Stop tweens once from the candy's present scale back to Vector3.one.
 * Both use HintScaleTime and the caller's curve, and neither registers a finish callback.
 */
using UnityEngine;

using DG.Tweening;

/// <summary>
/// Tween describes hint pulsing of candy
/// Change target candy view scale
/// </summary>
public class HintTween : BaseCandyTween {
    #region ITweenCommand implementation

    public void Start(ICandyView target, AnimationCurve animationCurve) {
        Target = target;

        Tween = TweenManager.TweenScaleStart(Target.gameObject, UITweener.Method.Linear, FieldSettings.HintScaleTime, Target.transform.localScale * FieldSettings.HintScale);
        Tween.style = UITweener.Style.PingPong;
        Tween.animationCurve = animationCurve;
    }

    public void Stop(ICandyView target, AnimationCurve animationCurve) {
        Target = target;

        Tween = TweenManager.TweenScaleStart(Target.gameObject, UITweener.Method.Linear, FieldSettings.HintScaleTime, Target.transform.localScale, Vector3.one);
        Tween.style = UITweener.Style.Once;
        Tween.animationCurve = animationCurve;
        Tween.ignoreTimeScale = false;
    }
    #endregion
}
