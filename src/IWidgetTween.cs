/*
 * Show and hide tween for a popup: one SetData binds the target object and the open and close
 * actions, and the other sets timing and start, target and finish points.
 */
using System;
using UnityEngine;

/// <summary>
/// Force tween for popup
/// </summary>
public interface IWidgetTween
{
    void SetData(GameObject target, Action open, Action close);
    void SetData(float time, float timeFactor, Vector3 pointStart, Vector3 pointTarget, Vector3 pointFinish, UITweener.Method method = UITweener.Method.EaseIn);
    void Show();
    void Hide();
    void Destroy();
}
