/*
 * Converts between indices on the 9 by 9 grid and positions centred on the field, with x rising
 * rightward and row index rising downward.
 */
using UnityEngine;

public class GameFieldHelper
{
    public static Vector2 IndexToWorld(Index2D index, Vector2 fieldDimensions, float deltaX=0, float deltaY=0)
    {
        // Example: with fieldDimensions (9, 9), index (4, 4) maps to (0, 0) and index (0, 0) to
        // (-4, 4).
        var x = (index.x - 4 + deltaX) * fieldDimensions.x / 9f;
        var y = (9 - index.y - 1 - 4 - deltaY) * fieldDimensions.y / 9f;
        return new Vector2(x, y);
    }

    public static Vector2 CellSize(Vector2 fieldDimensions)
    {
        return new Vector2(fieldDimensions.x / 9f, fieldDimensions.y / 9f);
    }

    public static Index2D WorldToIndex(Vector2 worldPos, Vector2 fieldDimensions)
    {
        // Inverts IndexToWorld with zero deltas, rounding to the nearest cell; results can fall
        // outside 0..8.
        var x = Mathf.RoundToInt(worldPos.x * 9f / fieldDimensions.x) + 4;
        var y = -Mathf.RoundToInt(worldPos.y * 9f / fieldDimensions.y) + 4;
        return new Index2D(x, y);
    }
}
