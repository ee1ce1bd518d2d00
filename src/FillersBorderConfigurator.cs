/*
 * Works out the border status of each corner of every filler cell on the 9 by 9 field. It first
 * builds a boolean grid marking which cells are fillers, counting cells about to be added as
 * fillers already. It then looks at each filler's eight neighbours, and each corner gets a status
 * from its side neighbour, its top or bottom neighbour, and its diagonal neighbour.
 * FillersViewBuilder passes the resulting dictionary to FillerBorder.UpdateBorders.
 */
using System.Collections.Generic;

/// <summary>
/// Status for each of the four corners of one filler tile; y grows downward, so top means index y -
/// 1.
/// </summary>
public class FillerBorderInfo
{
    public FillerBorderStatus LeftTopBorder;
    public FillerBorderStatus RightTopBorder;
    public FillerBorderStatus RightBottomBorder;
    public FillerBorderStatus LeftBottomBorder;
}

public static class FillersBorderCalc
{
    public static Dictionary<Index2D, FillerBorderInfo> GetFillersBorders(ICandyFieldView fieldView, List<Index2D> notAllocatedFillersIndexes)
    {
        var borderInfos = new Dictionary<Index2D, FillerBorderInfo>();
        Matrix2D<bool> fillersMatrix = GetFillersMatrix(fieldView, notAllocatedFillersIndexes);

        for (int i = 0; i < fillersMatrix.Width; i++)
        {
            // Both loops are bounded by Width; the matrix built below is 9 by 9, so this covers
            // every row.
            for (int j = 0; j < fillersMatrix.Width; j++)
            {
                if (fillersMatrix.GetItem(i, j))
                {
                    // Only filler cells get an entry, so lookups for non-filler indexes would
                    // throw.
                    borderInfos.Add(new Index2D(i, j), GetCellBorderInfo(fillersMatrix, i, j));
                }
            }
        }

        return borderInfos;
    }

    private static Matrix2D<bool> GetFillersMatrix(ICandyFieldView fieldView, List<Index2D> notAllocatedFillersIndexes)
    {
        // Indexes that ForEach never visits stay false, as do cells whose view is not a
        // BaseCellView.
        var result = new Matrix2D<bool>(9, 9);
        fieldView.CellViews.ForEach((x, y, cell) =>
        {
            var index = new Index2D(x, y);
            // New cells are counted before their views exist, so neighbours see the final layout
            // in one pass.
            if (notAllocatedFillersIndexes.Contains(index))
            {
                result.SetItem(index, true);
                return;
            }

            if (cell is BaseCellView)
            {
                result.SetItem(index, (cell as BaseCellView).GetChild(typeof(FillerCellView)) != null);
            }
        });

        return result;
    }

    private static FillerBorderInfo GetCellBorderInfo(Matrix2D<bool> fillersMatrix, int x, int y)
    {
        var borderInfo = new FillerBorderInfo();

        // Each check tests the bounds first, so edge cells treat outside positions as non-fillers
        // instead of reading past the matrix.
        var isLeftTopFiller = (x > 0 && y > 0 && fillersMatrix.GetItem(x - 1, y - 1));
        var isLeftHorFiller = (x > 0 && fillersMatrix.GetItem(x - 1, y));
        var isLeftBottomFiller = (x > 0 && y < fillersMatrix.Height - 1 && fillersMatrix.GetItem(x - 1, y + 1));

        var isTopFiller = (y > 0 && fillersMatrix.GetItem(x, y - 1));
        var isBottomFiller = (y < fillersMatrix.Height - 1 && fillersMatrix.GetItem(x, y + 1));

        var isRightTopFiller = (x < fillersMatrix.Width - 1 && y > 0 && fillersMatrix.GetItem(x + 1, y - 1));
        var isRightHorFiller = (x < fillersMatrix.Width - 1 && fillersMatrix.GetItem(x + 1, y));
        var isRightBottomFiller = (x < fillersMatrix.Width - 1 && y < fillersMatrix.Height - 1 &&fillersMatrix.GetItem(x + 1, y + 1));

        // Every corner pairs its side neighbour with its top or bottom neighbour and the diagonal
        // between them.
        borderInfo.LeftBottomBorder = GetBorderiInfo(isLeftHorFiller, isBottomFiller, isLeftBottomFiller);
        borderInfo.LeftTopBorder = GetBorderiInfo(isLeftHorFiller, isTopFiller, isLeftTopFiller);
        borderInfo.RightTopBorder = GetBorderiInfo(isRightHorFiller, isTopFiller, isRightTopFiller);
        borderInfo.RightBottomBorder = GetBorderiInfo(isRightHorFiller, isBottomFiller, isRightBottomFiller);

        return borderInfo;
    }

    /// <summary>
    /// Example: an isolated cell has all three neighbours false, so all four corners become
    /// CornerOuter. For a pair side by side, the corners on the shared side get HorizontalLine and
    /// the far corners get CornerOuter.
    /// </summary>
    private static FillerBorderStatus GetBorderiInfo(bool horizontalStatus, bool verticalStatus, bool diagonalStatus)
    {
        // Both sides are filled but the diagonal is not, which leaves a notch that needs an inner
        // corner.
        if (horizontalStatus && verticalStatus && !diagonalStatus)
        {
            return FillerBorderStatus.ConerInner;
        }

        if(!horizontalStatus && verticalStatus)
        {
            return FillerBorderStatus.VerticalLine;
        }

        if (horizontalStatus && !verticalStatus)
        {
            return FillerBorderStatus.HorizontalLine;
        }

        if (!horizontalStatus && !verticalStatus)
        {
            return FillerBorderStatus.CornerOuter;
        }

        // Reached only when all three neighbours are fillers, so the corner lies fully inside the
        // filled area and shows no border.
        return FillerBorderStatus.None;
    }
}
