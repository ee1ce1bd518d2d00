/*
 * Immutable board position used as a dictionary key in the commands. Equals, == and != all compare
 * both coordinates.
 */
using System;
using UnityEngine;

/// <summary>
/// A board position: x is the column, y the row (rows grow downward).
/// </summary>
public struct Index2D : IEquatable<Index2D>
{
    public readonly int x;
    public readonly int y;

    public Index2D(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// Reads xy[0] as x and xy[1] as y; a shorter array throws.
    /// </summary>
    public Index2D(int[] xy) : this(xy[0], xy[1])
    {
    }

    public Vector2 ToVector()
    {
        return new Vector2(x, y);
    }

    public bool Equals(Index2D other)
    {
        return x == other.x && y == other.y;
    }

    public override bool Equals(object obj)
    {
        return obj is Index2D && Equals((Index2D)obj);
    }

    public override int GetHashCode()
    {
        // Computes (x * 397) ^ y, so (1, 2) gives 397 ^ 2 = 399.
        return x * 397 ^ y;
    }

    public override string ToString()
    {
        return "(" + x + "," + y + ")";
    }

    public static bool operator ==(Index2D a, Index2D b)
    {
        return a.Equals(b);
    }

    public static bool operator !=(Index2D a, Index2D b)
    {
        return !a.Equals(b);
    }

    public static Index2D operator +(Index2D a, Index2D b)
    {
        // Adds per axis: (2, 3) + (1, 0) is (3, 3).
        return new Index2D(a.x + b.x, a.y + b.y);
    }
}
