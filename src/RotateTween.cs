using System;

using UnityEngine;

/// <summary>
/// Tween describes Rotate of target candy 
/// applies to target Transform rotation
/// influences to target candy
/// </summary>
public class RotateTween : BaseTween {
    #region ITweenCommand implementation

    /// <summary>
    /// rotationSpeed is passed on as the tween duration. The rotation runs from the current Euler
    /// angles to finish.
    /// </summary>
    public void Start(GameObject target, float rotationSpeed, Vector3 finish, AnimationCurve animationCurve,
        Action<GameObject> callback = null, UITweener.Method method = UITweener.Method.Linear) {
        Target = target;
        Callback = callback;
        Tween = TweenManager.TweenRotationStart(target, rotationSpeed, target.transform.rotation.eulerAngles, finish);
        Tween.method = method;
        Tween.onFinished.Add(EventCallback);
        Tween.animationCurve = animationCurve;
        Tween.ignoreTimeScale = false;
    }
    #endregion
}
