/*
 * Window animation that slides the target in from PointStart to PointTarget and out from its
 * current position to PointFinish.
 */
using UnityEngine;

/// <summary>
/// Класс анимации для окон и виджетов.
/// </summary>
public class TweenWindow : BaseWidgetTween {
    public override void Show() {
        Tween = TweenManager.TweenPositionStart(Target, Method, Time, PointStart, PointTarget);
        Tween.onFinished.Add(EventOpen);
    }

    public override void Hide() {
        Tween = TweenManager.TweenPositionStart(Target, Method, Time * TimeFactor, PointFinish);
        Tween.onFinished.Add(EventClose);
    }
}
