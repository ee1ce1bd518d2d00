/*
 * Touches builds a TouchInfo for each active touch on every call. CreateInfo pairs each one with
 * the position stored when that finger began, in a static map shared by all callers. A TouchInfo
 * then gives the total move since the start, its length and its main direction.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the engine's touches, or the left mouse button as one touch when there are none, and
/// remembers where each touch began.
/// </summary>
public static class InputUtils
{
    public enum TouchDirection
    {
        Undefined,
        Top,
        Right,
        Bottom,
        Left
    }

    public class TouchInfo
    {
        public Vector2 Position;
        public Vector2 StartPosition;
        public TouchPhase Phase;

        public Vector2 TotalDeltaPosition
        {
            get { return Position - StartPosition; }
        }

        public float Distance
        {
            get { return TotalDeltaPosition.magnitude; }
        }

        /// <summary>
        /// The dominant axis of the total move; screen y grows upward, so a move up is Top.
        /// </summary>
        public TouchDirection Direction
        {
            get
            {
                var delta = TotalDeltaPosition;
                // No movement gives Undefined, as when a tap ends where it began.
                if (delta.x == 0 && delta.y == 0)
                    return TouchDirection.Undefined;
                // Ties go horizontal, so (20, 20) is Right. (30, -50) is Bottom, since the
                // vertical move is larger and downward.
                if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
                    return delta.x > 0 ? TouchDirection.Right : TouchDirection.Left;
                return delta.y > 0 ? TouchDirection.Top : TouchDirection.Bottom;
            }
        }
    }

    /// <summary>
    /// The mouse's key in StartPositions.
    /// </summary>
    private const int MouseFingerId = -1;

    private static readonly Dictionary<int, Vector2> StartPositions = new Dictionary<int, Vector2>();

    public static TouchInfo[] Touches()
    {
        // Real touches win; the mouse is read only when no finger is down.
        if (Input.touchCount > 0)
        {
            var result = new TouchInfo[Input.touchCount];
            for (int i = 0; i < result.Length; i++)
            {
                var touch = Input.GetTouch(i);
                result[i] = CreateInfo(touch.fingerId, touch.position, touch.phase);
            }
            return result;
        }

        Vector2 mouse = Input.mousePosition;
        // The press frame is checked first, so it reports Began; the release frame reports Ended
        // and held frames report Moved. No button gives an empty array, never null.
        if (Input.GetMouseButtonDown(0))
            return new[] { CreateInfo(MouseFingerId, mouse, TouchPhase.Began) };
        if (Input.GetMouseButtonUp(0))
            return new[] { CreateInfo(MouseFingerId, mouse, TouchPhase.Ended) };
        if (Input.GetMouseButton(0))
            return new[] { CreateInfo(MouseFingerId, mouse, TouchPhase.Moved) };
        return new TouchInfo[0];
    }

    private static TouchInfo CreateInfo(int fingerId, Vector2 position, TouchPhase phase)
    {
        Vector2 start;
        // Began always stores a new start. Any other phase reuses the stored one, or starts here
        // when the finger was never seen, giving a zero move.
        if (phase == TouchPhase.Began || !StartPositions.TryGetValue(fingerId, out start))
        {
            start = position;
            StartPositions[fingerId] = start;
        }
        return new TouchInfo { Position = position, StartPosition = start, Phase = phase };
    }
}
