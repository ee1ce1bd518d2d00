/*
 * Static helpers that start NGUI tweens with UITweener.Begin and set their easing, delay and
 * endpoints. They return the tweener so callers can attach onFinished handlers. Shorter overloads
 * pass a zero delay and use the object's current local scale or position as the start, so an
 * animation can continue from wherever the object is.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Класс, обеспечивающий анимацию объектов.
/// </summary>
public class TweenManager {
    /// <summary>
    /// Анимирует объект go, меняя его размер с from до to за время speed
    /// </summary>
    public static UITweener TweenScaleStart(GameObject go, UITweener.Method method, float speed, float delay, Vector3 from, Vector3 to)
    {
        // speed is passed to Begin as the tween duration.
        TweenScale bounce = UITweener.Begin<TweenScale>(go, speed);
        bounce.delay = delay;
        bounce.method = method;
        bounce.from = from;
        bounce.to = to;
        return bounce;
    }

    public static UITweener TweenScaleStart(GameObject go, UITweener.Method method, float speed, Vector3 from, Vector3 to) {
        return TweenScaleStart(go, method, speed, 0.0f, from, to);
    }

    public static UITweener TweenScaleStart(GameObject go, UITweener.Method method, float speed, Vector3 to)
    {
        return TweenScaleStart(go, method, speed, 0.0f, go.transform.localScale, to);
    }

    /// <summary>
    /// Unlike the scale overload, this one takes delay before speed, so positional float arguments
    /// are easy to swap.
    /// </summary>
    public static UITweener TweenPositionStart(GameObject go, UITweener.Method method, float delay, float speed, Vector3 from, Vector3 to) {
        TweenPosition tween = UITweener.Begin<TweenPosition>(go, speed);
        tween.delay = delay;
        tween.method = method;
        tween.from = from;
        tween.to = to;
        return tween;
    }

    public static UITweener TweenPositionStart(GameObject go, UITweener.Method method, float speed, Vector3 from, Vector3 to) {
        return TweenPositionStart(go, method, 0.0f, speed, from, to);
    }

    public static UITweener TweenPositionStart(GameObject go, UITweener.Method method, float speed, Vector3 to) {
        return TweenPositionStart(go, method, 0.0f, speed, go.transform.localPosition, to);
    }

    public static UITweener TweenPositionStart(GameObject go, UITweener.Method method, float delay, float speed, Vector3 to) {
        return TweenPositionStart(go, method, delay, speed, go.transform.localPosition, to);
    }

    public static UITweener TweenPathPositionStart(GameObject go, UITweener.Method method, float delay, float time, Vector3 to, IEnumerable<Vector3> intermediatePositions) {
        // The target is appended after the intermediate points, so the path ends at to and starts
        // from the current local position.
        var points = new List<Vector3>(intermediatePositions) {to};

        TweenPathPosition tween = UITweener.Begin<TweenPathPosition>(go, time);
        tween.delay = delay;
        tween.method = method;
        tween.from = go.transform.localPosition;
        tween.path = points;
        return tween;
    }

    /// <summary>
    /// Only the endpoints are set here; no delay or easing is assigned.
    /// </summary>
    public static UITweener TweenAlphaStart(GameObject go, float speed, float from, float to)
    {
        TweenAlpha tween = UITweener.Begin<TweenAlpha>(go, speed);
        tween.from = from;
        tween.to = to;
        return tween;
    }

    public static UITweener TweenRotationStart(GameObject go, float speed, Vector3 from, Vector3 to)
    {
        TweenRotation tween = UITweener.Begin<TweenRotation>(go, speed);
        tween.from = from;
        tween.to = to;
        // Rotation always uses BounceIn easing, and callers cannot choose it.
        tween.method = UITweener.Method.BounceIn;
        return tween;
    }
}
