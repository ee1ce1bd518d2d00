using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the object from its start along the path points, at an even speed over the whole length.
/// </summary>
public class TweenPathPosition : UITweener
{
    public Vector3 from;
    public List<Vector3> path = new List<Vector3>();

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float length = 0;
        var last = from;
        foreach (var point in path)
        {
            length += (point - last).magnitude;
            last = point;
        }

        var left = factor * length;
        last = from;
        foreach (var point in path)
        {
            var step = (point - last).magnitude;
            if (step > 0 && left <= step)
            {
                transform.localPosition = Vector3.Lerp(last, point, left / step);
                return;
            }
            left -= step;
            last = point;
        }
        transform.localPosition = last;
    }
}
