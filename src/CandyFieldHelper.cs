/*
 * Picks candy colours while a field is filled, so that no new three-in-a-row appears. Fill scans
 * the grid row by row. For each cell the isAvailable callback admits, it calls startColor and
 * checks that proposal against neighbouring pairs and the surrounding ring. If the proposal
 * clashes, it calls getAlternativeColor with the clashing colours, and then it calls writeItem.
 * Callers keep their own state in these callbacks and can rely on that call order for each cell.
 */
using System;
using System.Collections.Generic;

public class CandyFieldHelper
{
    /// <summary>
    /// Return false to make Fill skip the cell entirely, with no colour request and no writeItem
    /// call.
    /// </summary>
    public delegate bool IsAvailable(Matrix2D<ICell> cells, Matrix2D<ICandy> candies, Index2D index);

    /// <summary>
    /// A null result bypasses every match check and is passed to writeItem unchanged.
    /// </summary>
    public delegate CandyColors? GetStartColor();

    /// <summary>
    /// The array can contain the same colour more than once, because several checks may report it.
    /// </summary>
    public delegate CandyColors GetColorByIgnored(int[] ignoredColors);

    public static void Fill(Matrix2D<ICell> cells, Matrix2D<ICandy> candies, IsAvailable isAvailable, GetStartColor startColor, GetColorByIgnored getAlternativeColor, Action<int, int, CandyColors?> writeItem, bool fieldIsEmpty = true)
    {
        // One list is reused for every cell and cleared before each refill.
        List<int> ignoredColors = new List<int>();
        for (int y = 0; y < FieldSettings.Height; y++)
        {
            for (int x = 0; x < FieldSettings.Width; x++)
            {
                // Cells are visited in row-major order, so cells with smaller x in the same row
                // and all rows with smaller y are already written.
                if (!isAvailable(cells, candies, new Index2D(x, y))) 
                    continue;

                var color = startColor();
                if (color != null)
                {
                    var horizontalColors2Left = x > 1 ? GetColorIf2InRow(GetColor(candies.GetItem(x - 1, y)), GetColor(candies.GetItem(x - 2, y))) : null;
                    // When fieldIsEmpty is true, the right, down and sandwich checks are skipped,
                    // because they read cells the scan has not reached yet. The fixed bounds 7 and
                    // 8 limit how far x+2, y+2, x+1 and y+1 can reach.
                    var horizontalColors2Right = !fieldIsEmpty && x < 7 ? GetColorIf2InRow(GetColor(candies.GetItem(x + 1, y)), GetColor(candies.GetItem(x + 2, y))) : null;
                    var verticalColors2Down = !fieldIsEmpty && y < 7 ? GetColorIf2InRow(GetColor(candies.GetItem(x, y + 1)), GetColor(candies.GetItem(x, y + 2))) : null;
                    var verticalColors2Up = y > 1 ? GetColorIf2InRow(GetColor(candies.GetItem(x, y - 1)), GetColor(candies.GetItem(x, y - 2))) : null;
                    // Catches a cell between two equal candies: with red at x-1 and at x+1,
                    // placing red would make a run of three.
                    var surroundedHorizontalColors = !fieldIsEmpty && x > 0 && x < 8 ? GetColorIf2InRow(GetColor(candies.GetItem(x - 1, y)), GetColor(candies.GetItem(x + 1, y))) : null;
                    var surroundedVerticalColors = !fieldIsEmpty && y > 0 && y < 8 ? GetColorIf2InRow(GetColor(candies.GetItem(x, y - 1)), GetColor(candies.GetItem(x, y + 1))) : null;
                    var colorsFor3Chains = GetColorsFor3ChainsAround(x, y, candies);

                    // Any same-colour triple in the surrounding ring forces a replacement, even if
                    // it has a different colour from the proposal.
                    if (horizontalColors2Left == color || horizontalColors2Right == color ||
                        verticalColors2Down == color || verticalColors2Up == color ||
                        surroundedHorizontalColors == color || surroundedVerticalColors == color || colorsFor3Chains.Count > 0)
                    {
                        ignoredColors.Clear();
                        if (horizontalColors2Left != null) ignoredColors.Add((int)horizontalColors2Left);
                        if (verticalColors2Up != null) ignoredColors.Add((int)verticalColors2Up);
                        if (horizontalColors2Right != null) ignoredColors.Add((int)horizontalColors2Right);
                        if (verticalColors2Down != null) ignoredColors.Add((int)verticalColors2Down);
                        if (surroundedHorizontalColors != null) ignoredColors.Add((int)surroundedHorizontalColors);
                        if (surroundedVerticalColors != null) ignoredColors.Add((int)surroundedVerticalColors);
                        foreach (var item in colorsFor3Chains)
                        {
                            ignoredColors.Add((int)item);
                        }
                        color = getAlternativeColor(ignoredColors.ToArray());
                    }
                }

                // The cell is written whether or not its colour was replaced, including a null
                // colour.
                writeItem(x, y, color);
            }
        }
    }

    /// <summary>
    /// Lists the eight neighbours in order around the centre, starting and ending at (-1,-1). The
    /// first two entries are repeated at the end, so every window of three consecutive neighbours
    /// can be read without wrapping the index.
    /// </summary>
    private static readonly Index2D[] DeltaIndexesForChainAroundCheck = new Index2D[] { new Index2D(-1, -1), new Index2D(0, -1), new Index2D(1, -1), new Index2D(1,  0), new Index2D( 1, 1), new Index2D( 0, 1), new Index2D(-1, 1),
            new Index2D(-1,  0), new Index2D(-1, -1), new Index2D(0, -1) };

    /// <summary>
    /// Non-coloured candies and empty cells both yield null, so they never count as a match.
    /// </summary>
    public static CandyColors? GetColor(ICandy candy)
    {
        if (candy != null && candy is BaseColoredCandy)
            return ((BaseColoredCandy)candy).Color;

        return null;
    }

    /// <summary>
    /// Returns the shared colour only when both are non-null and equal. For example, red and red
    /// give red, while red and null give null.
    /// </summary>
    public static CandyColors? GetColorIf2InRow(CandyColors? color1, CandyColors? color2)
    {
        if (color1 != null && color2 != null && color1 == color2)
            return color1;

        return null;
    }

    public static List<CandyColors> GetColorsFor3ChainsAround(int centerX, int centerY, Matrix2D<ICandy> candies)
    {
        List<CandyColors> colorFound = new List<CandyColors>();
        // Stops two entries short, so that i+2 stays inside the table. This gives eight windows.
        // For example, i=7 checks (-1,0), (-1,-1) and (0,-1).
        for (int i = 0; i < DeltaIndexesForChainAroundCheck.Length - 2; i++)
        {
            var prevIndex = new Index2D(centerX + DeltaIndexesForChainAroundCheck[i].x, centerY + DeltaIndexesForChainAroundCheck[i].y);
            if (!candies.Contains(prevIndex))
                continue;

            var colorPrev = GetColor(candies.GetItem(prevIndex));
            if (colorPrev == null)
                continue;

            for (int j = 1; j <= 2; j++)
            {
                var index = new Index2D(centerX + DeltaIndexesForChainAroundCheck[i + j].x, centerY + DeltaIndexesForChainAroundCheck[i + j].y);
                // A window that leaves the matrix or hits a different or missing colour is dropped
                // at the first break.
                if (!candies.Contains(index))
                    break;

                var colorProceed = GetColor(candies.GetItem(index));
                if (colorProceed == null || colorProceed.Value != colorPrev.Value)
                    break;
                else
                {
                    // A colour is recorded once, only after both following neighbours match the
                    // first one.
                    if (j == 2 && !colorFound.Contains(colorPrev.Value))
                        colorFound.Add(colorPrev.Value);
                }
            }
        }
        return colorFound;
    }

    public static bool PlaceIsAvailableToMoves(Matrix2D<ICell> cells, Matrix2D<ICandy> candies, Index2D index)
    {
        // The cell must accept candy and not be locked, and it must hold a movable candy.
        return cells.Contains(index) && cells.GetItem(index).IsAvailableForCandy && !cells.GetItem(index).IsLockedForActions &&
                candies.GetItem(index) != null && candies.GetItem(index).IsMovable;
    }

    public static bool CandyIsAvailable(Matrix2D<ICell> cells, Matrix2D<ICandy> candies, Index2D index)
    {
        // Unlike PlaceIsAvailableToMoves, this ignores lock and movability and instead rejects
        // cells whose candy is disabled.
        return cells.Contains(index) && cells.GetItem(index).IsAvailableForCandy && !cells.GetItem(index).CandyIsDisabled && candies.GetItem(index) != null;
    }

}
