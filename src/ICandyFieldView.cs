/*
 * View-side counterpart of ICandyField, holding candy and cell view matrices, the field dimensions
 * and a free-cell check by x and y.
 */
using UnityEngine;

public interface ICandyFieldView
{
    Matrix2D<ICandyView> CandyViews { get; }
    Matrix2D<ICellView> CellViews { get; }
    Vector2 FieldDimensions { get; }
    Transform transform { get; }
    bool CellIsFree(int x, int y);
}
