/*
 * Grid index helpers. GetIndexFromDirection returns the neighbouring index in a swipe direction,
 * with y growing downward. Matrix2D stores values in a width-by-height jagged array and subtracts
 * a start index, so callers can use field coordinates that do not begin at zero. PortalMetadata
 * pairs a portal's entry index with its exit index.
 */
using System;

public static class Index2DUtility
{
    public static Index2D GetIndexFromDirection(Index2D index, InputUtils.TouchDirection direction)
    {
        var x = index.x;
        var y = index.y;

        // Any direction other than the four listed returns the same index unchanged.
        switch (direction)
        {
            case InputUtils.TouchDirection.Top:
                y--;
                break;
            case InputUtils.TouchDirection.Right:
                x++;
                break;
            case InputUtils.TouchDirection.Bottom:
                y++;
                break;
            case InputUtils.TouchDirection.Left:
                x--;
                break;
        }
        return new Index2D(x, y);
    }
}

public class Matrix2D<T>
{
    /// <summary>
    /// Jagged array indexed first by x, then by y.
    /// </summary>
    private readonly T[][] _matrix;

    private readonly int _width;
    private readonly int _height;

    /// <summary>
    /// Subtracted from every coordinate passed in. With start (2,3), item (2,3) lives at [0][0],
    /// and Contains(5,3) on width 3 gives 5-2 = 3, which is not under 3, so it returns false.
    /// </summary>
    private readonly Index2D _startIndex;

    public Matrix2D(int width, int height, Index2D startIndex = new Index2D ())
    {
        _startIndex = startIndex;

        _matrix = new T[width][];
        for (int i = 0; i < width; i++) _matrix[i] = new T[height];

        _width = width;
        _height = height;
    }

    public int Width
    {
        get { return _width; }
    }

    public int Height
    {
        get { return _height; }
    }

    public T this[int x, int y]
    {
        get { return GetItem(x, y); }
        set { SetItem(x, y, value); }
    }

    public T this[Index2D index]
    {
        get { return GetItem(index); }
        set { SetItem(index, value); }
    }

    public bool Contains(int x, int y)
    {
        return x - _startIndex.x >= 0 && x - _startIndex.x < _width && y - _startIndex.y >= 0 && y - _startIndex.y < _height;
    }

    public bool Contains(Index2D index)
    {
        return Contains(index.x, index.y);
    }

    /// <summary>
    /// The getters and setters do no bounds check, so coordinates outside the matrix throw
    /// IndexOutOfRangeException; call Contains first when unsure.
    /// </summary>
    public T GetItem(int x, int y)
    {
        return _matrix[x - _startIndex.x][y - _startIndex.y];
    }

    public T GetItem(Index2D index)
    {
        return _matrix[index.x - _startIndex.x][index.y - _startIndex.y];
    }

    public void SetItem(int x, int y, T value)
    {
        _matrix[x - _startIndex.x][y - _startIndex.y] = value;
    }

    public void SetItem(Index2D index, T value)
    {
        _matrix[index.x - _startIndex.x][index.y - _startIndex.y] = value;
    }

    /// <summary>
    /// Passes raw array indices rather than offset coordinates, so with a non-zero start index
    /// these differ from what GetItem expects.
    /// </summary>
    public void ForEach(Action<int, int, T> action)
    {
        for (var i = 0; i < _width; i++)
        for (var j = 0; j < _height; j++) action.Invoke(i, j, _matrix[i][j]);
    }

    /// <summary>
    /// Both ranges are inclusive and given in field coordinates: xFrom 2 to xTo 4 visits three
    /// columns.
    /// </summary>
    public void For(int xFrom, int xTo, int yFrom, int yTo, Action<T> action)
    {
        xTo -= _startIndex.x;
        yTo -= _startIndex.y;
        for (var i = xFrom - _startIndex.x; i <= xTo; i++)
        for (var j = yFrom - _startIndex.y; j <= yTo; j++) action.Invoke(_matrix[i][j]);
    }
}

public struct PortalMetadata
{
    public Index2D Entry;
    public Index2D Exit;

    public PortalMetadata(int[] entry, int[] exit)
    {
        Entry = new Index2D(entry);
        Exit = new Index2D(exit);
    }
}
