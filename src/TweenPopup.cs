/*
 * Popup animation that scales the child named Body and fades the child named Blackout. Show fades
 * in and scales from PointStart to PointTarget over Time. Hide fades out and scales from the
 * current size to PointFinish over Time × TimeFactor. Only the scale tween fires the open or close
 * callback.
 */
using System;
using UnityEngine;

/// <summary>
/// Класс анимации для попапов.
/// </summary>
public class TweenPopup : BaseWidgetTween {
    private GameObject _blackout;

    public override void SetData(GameObject target, Action open, Action close) {
        // Body and Blackout are looked up by name as direct children of the popup root.
        base.SetData(target.transform.Find("Body").gameObject, open, close);
        _blackout = target.transform.Find("Blackout").gameObject;
    }

    public override void Show() {
        TweenManager.TweenAlphaStart(_blackout, Time, 0, 1);
        Tween = TweenManager.TweenScaleStart(Target, Method, Time, PointStart, PointTarget);

        Tween.onFinished.Add(EventOpen);
    }

    public override void Hide() {
        TweenManager.TweenAlphaStart(_blackout, Time * TimeFactor, 1, 0);
        Tween = TweenManager.TweenScaleStart(Target, Method, Time * TimeFactor, PointFinish);

        Tween.onFinished.Add(EventClose);
    }

    public override void Destroy() {
        _blackout = null;
        base.Destroy();
    }
}
