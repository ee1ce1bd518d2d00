/*
 * Moves a candy view to a finish position after a delay, over a set time along a curve, then calls
 * the optional callback; easing defaults to EaseIn.
 */
using System;
using UnityEngine;

public interface ICandyTween
{
    void Start(ICandyView target, float delay, float time, Vector3 finish, AnimationCurve animationCurve, Action<ICandyView> callback = null, UITweener.Method method = UITweener.Method.EaseIn);
}
