/*
 * Builds the static backdrop of a game field from its cell dictionary, in three passes. First,
 * each non-blocked cell gets a tile that is registered in the field view's CellViews under its
 * index. Next, FieldBorderCalc looks at each grid corner, counts how many of its four neighbouring
 * cells are free, and labels the corner with a border shape and a quarter. SetBorderView then
 * turns each label into one or two flipped sprites. Last, depth masks are placed beside spawn
 * points and portals. BorderInfo carries the shape and quarter of a single corner.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FieldBackBuilder : AdvancedGameBehaviour
{
    /// <summary>
    /// Z offset added to every tile and border sprite so they all share one depth, 0.4 from the
    /// field's plane.
    /// </summary>
    public const float BackDeltaDepth = .4f;

    public GameObject CellPrefab;

    public GameObject CornerOuter;
    public GameObject CornerOuter2;

    public GameObject ConerInner;

    public GameObject VerticalLine;
    public GameObject HorisontalLine;

    public GameObject DepthMask;

    public void Build(ICandyFieldView fieldView, Dictionary<Index2D, ICell> cells)
    {
        FillFieldBack(fieldView, cells);
        CreateBorder(fieldView);

        CreateDepthMasks(fieldView, cells);
    }

    void CreateDepthMasks(ICandyFieldView fieldView, Dictionary<Index2D, ICell> cells)
    {
        HashSet<Index2D> usedIndexes = new HashSet<Index2D>();
        foreach (var indexCell in cells)
        {
            FreeCell freeCell = indexCell.Value as FreeCell;
            if (freeCell != null)
            {
                // -100 is a marker meaning no mask, and any cell that is not a spawn point or a
                // portal keeps it. A spawn at (3,0) gets a mask at (3,-1), the row above it,
                // because y-1 is the Top direction; a portal entry at (3,8) gets one at (3,9).
                int offsetY = -100;

                // When a cell is both a spawn point or portal exit and a portal entry, the row
                // above wins.
                if (freeCell.IsSpawnPoint || freeCell.IsPortalOut)
                {
                    offsetY = indexCell.Key.y - 1;
                }
                else if (freeCell.IsPortalIn)
                {
                    offsetY = indexCell.Key.y + 1;
                }

                if (offsetY > -100 && !usedIndexes.Contains(new Index2D (indexCell.Key.x, offsetY)))
                {
                    AddDepthMask(fieldView, indexCell.Key.x, offsetY);
                }
            }
        }
    }

    GameObject CreateSprite (string goName, GameObject prefab)
    {
        GameObject go = Instantiate<GameObject>(prefab);
        go.name = goName;

        return go;
    }

    /// <summary>
    /// Each tile is registered under the same index as its cell, so the CellPrefab must carry a
    /// BaseCellView component.
    /// </summary>
    void FillFieldBack(ICandyFieldView fieldView, Dictionary<Index2D, ICell> cells)
    {
        foreach (var indexCell in cells)
        {
            if (indexCell.Value is BlockedCell) continue;

            GameObject cellPrefabGo = CreateSprite("CellPrefab", CellPrefab);
            cellPrefabGo.transform.parent = transform; 

            cellPrefabGo.transform.localPosition = (Vector3)GameFieldHelper.IndexToWorld(indexCell.Key, fieldView.FieldDimensions) + new Vector3(0, 0, BackDeltaDepth);

            fieldView.CellViews.SetItem(indexCell.Key, cellPrefabGo.GetComponent<BaseCellView>());
        }
    }
    
    void CreateBorder(ICandyFieldView fieldView)
    {    
        // The matrix uses the default start index, so the x and y passed by ForEach are the corner
        // coordinates themselves.
        FieldBorderCalc.GetBordersMatrix(fieldView).ForEach((x, y, info) => SetBorderView(fieldView, x, y, info));
    }

    /// <summary>
    /// The -0.5, -0.5 offset puts the sprite on the corner shared by cells (x-1,y-1), (x,y-1),
    /// (x-1,y) and (x,y), the same four cells GetBorderInfo reads. A flip is a negative scale, and
    /// Build is called after the scale change.
    /// </summary>
    void CreateBorderSprite(ICandyFieldView fieldView, string spriteName, GameObject spritePrefab, int x, int y, bool flipHorisontal, bool flipVertical)
    {
        var go = CreateSprite(spriteName, spritePrefab);
        go.isStatic = true;
        var tr = go.transform;

        tr.parent = transform;
        tr.localPosition = (Vector3)GameFieldHelper.IndexToWorld(new Index2D(x, y), fieldView.FieldDimensions, -0.5f, -0.5f) + new Vector3(0, 0, BackDeltaDepth);


        tk2dSprite sprite = go.GetComponent<tk2dSprite>();
        sprite.scale = new Vector3(flipHorisontal ? -1 : 1, flipVertical ? -1 : 1, 1);
        sprite.Build();
    }

    void AddDepthMask(ICandyFieldView fieldView, int x, int y)
    {
        tk2dUIMask mask = CreateSprite( "DepthMask", DepthMask ).GetComponent<tk2dUIMask>();
        mask.transform.parent = transform;

        // Unlike the tiles, this sets the world position rather than the local one, and z is half
        // of the mask's depth.
        mask.transform.position = (Vector3)GameFieldHelper.IndexToWorld(new Index2D(x, y), fieldView.FieldDimensions) + new Vector3(0, 0, mask.depth / 2);
    }

    void SetBorderView(ICandyFieldView fieldView, int x, int y, BorderInfo info)
    {
        // A null entry is a corner whose four cells are all free or all blocked, so it gets no
        // border.
        if (info == null) return;

        switch (info.BorderStatus)
        {
            case BorderStatus.CornerOuter:
                // An outer corner stacks two sprites. The horizontal flip is used for quarters
                // Second and Third, the vertical flip for Third and Fourth: First is unflipped and
                // Third is flipped both ways.
                CreateBorderSprite(fieldView, "CornerOuter", CornerOuter, x, y, info.BorderQuarter == BorderQuarter.Second || info.BorderQuarter == BorderQuarter.Third, info.BorderQuarter == BorderQuarter.Third || info.BorderQuarter == BorderQuarter.Fourth);
                CreateBorderSprite(fieldView, "CornerOuter2", CornerOuter2, x, y, info.BorderQuarter == BorderQuarter.Second || info.BorderQuarter == BorderQuarter.Third, info.BorderQuarter == BorderQuarter.Third || info.BorderQuarter == BorderQuarter.Fourth);
                    
                break;
            case BorderStatus.ConerInner:
                // Inner corners use the opposite mapping: a horizontal flip for First and Fourth,
                // a vertical flip for First and Second.
                CreateBorderSprite(fieldView, "ConerInner", ConerInner, x, y, info.BorderQuarter == BorderQuarter.First || info.BorderQuarter == BorderQuarter.Fourth, info.BorderQuarter == BorderQuarter.First || info.BorderQuarter == BorderQuarter.Second);
                break;

            // Two free cells on a diagonal get two inner-corner sprites, the second with both
            // flips inverted. Quarter First gives one sprite flipped both ways and one unflipped.
            case BorderStatus.ConerInnerDouble:
                bool flipHorisontal = (info.BorderQuarter == BorderQuarter.First || info.BorderQuarter == BorderQuarter.Fourth);
                bool flipVertical = (info.BorderQuarter == BorderQuarter.First || info.BorderQuarter == BorderQuarter.Second);

                CreateBorderSprite(fieldView, "ConerInner", ConerInner, x, y, flipHorisontal, flipVertical);
                CreateBorderSprite(fieldView, "ConerInner", ConerInner, x, y, !flipHorisontal, !flipVertical);
                break;

            case BorderStatus.Linear:
                // First and Third draw a vertical line, with Third mirrored; Second and Fourth
                // draw a horizontal line, with Fourth mirrored.
                if (info.BorderQuarter == BorderQuarter.First || info.BorderQuarter == BorderQuarter.Third)
                {
                    CreateBorderSprite(fieldView, "VerticalLine", VerticalLine, x, y, info.BorderQuarter == BorderQuarter.Third, false);
                    break;
                }
                else
                {
                    CreateBorderSprite(fieldView, "HorisontalLine", HorisontalLine, x, y, false, info.BorderQuarter == BorderQuarter.Fourth);
                    break;
                }
        }
    }
}

public static class FieldBorderCalc
{
    public static Matrix2D<BorderInfo> GetBordersMatrix(ICandyFieldView fieldView)
    {
        // The corner grid is fixed at 10 by 10, so corners 0–9 on each axis are classified
        // whatever the field's size, and cells -1 to 9 are queried.
        Matrix2D<BorderInfo> matrix = new Matrix2D<BorderInfo>(10, 10);
        for (int x = 0; x < matrix.Width; x++)
        {
            for (int y = 0; y < matrix.Width; y++)
            {
                matrix.SetItem(x, y, GetBorderInfo(fieldView, x, y));
            }
        }

        return matrix;
    }

    /// <summary>
    /// Corner (x,y) reads its top-left (x-1,y-1), top-right (x,y-1), bottom-right (x,y) and
    /// bottom-left (x-1,y) cells, with y-1 pointing up.
    /// </summary>
    private static BorderInfo GetBorderInfo(ICandyFieldView fieldView, int x, int y)
    {
        bool leftTopIsFree = fieldView.CellIsFree(x - 1, y - 1);
        bool rightTopIsFree = fieldView.CellIsFree(x, y - 1);
        bool rightBottomIsFree = fieldView.CellIsFree(x, y);
        bool leftBottomIsFree = fieldView.CellIsFree(x - 1, y);

        int freeCount = (leftTopIsFree ? 1 : 0) + (rightTopIsFree ? 1 : 0) + (rightBottomIsFree ? 1 : 0) +
                        (leftBottomIsFree ? 1 : 0);

        // All four free is the field's interior and none free lies outside it; neither case needs
        // a border.
        if (freeCount == 4 || freeCount == 0) return null;

        var borderStatus = GetBorderStatus(freeCount, leftTopIsFree, rightTopIsFree, rightBottomIsFree, leftBottomIsFree);
        var borderAngle = GetRotationAngle(borderStatus, leftTopIsFree, rightTopIsFree, rightBottomIsFree, leftBottomIsFree);

        return new BorderInfo( borderStatus, borderAngle );
    }

    private static BorderStatus GetBorderStatus(int freeCount, bool leftTopIsFree, bool rightTopIsFree, bool rightBottomIsFree, bool leftBottomIsFree)
    {
        switch (freeCount)
        {
            case 1:return BorderStatus.ConerInner;
            // With two free cells, leftTop equal to rightBottom means they sit on a diagonal. For
            // example, leftTop and rightBottom free gives ConerInnerDouble, while leftTop and
            // rightTop free gives Linear.
            case 2: return (leftTopIsFree == rightBottomIsFree) ? BorderStatus.ConerInnerDouble : BorderStatus.Linear;

            case 3:                
            // Three free cells; the default would also catch 0 and 4, but the caller has already
            // returned null for those.
            default:
                return BorderStatus.CornerOuter;
        }
    }

    private static BorderQuarter GetRotationAngle(BorderStatus borderStatus, bool leftTopIsFree, bool rightTopIsFree, bool rightBottomIsFree, bool leftBottomIsFree)
    {
        switch (borderStatus)
        {
            // The quarter is where the one free cell sits: leftTop is First, rightTop Second,
            // rightBottom Third, leftBottom Fourth.
            case BorderStatus.ConerInner:
                if (rightTopIsFree) return BorderQuarter.Second;
                if (rightBottomIsFree) return BorderQuarter.Third;
                if (leftBottomIsFree) return BorderQuarter.Fourth;
                return BorderQuarter.First;

            case BorderStatus.ConerInnerDouble:
                // First when the free diagonal runs from leftTop to rightBottom, Second when it
                // runs from rightTop to leftBottom.
                return leftTopIsFree ? BorderQuarter.First : BorderQuarter.Second;

            case BorderStatus.Linear:
                // The free pair picks the quarter: top is Second, right is Third, bottom is
                // Fourth, and left falls through to First.
                if (leftTopIsFree && rightTopIsFree) return BorderQuarter.Second;
                if (rightTopIsFree && rightBottomIsFree) return BorderQuarter.Third;
                if (rightBottomIsFree && leftBottomIsFree) return BorderQuarter.Fourth;
                return BorderQuarter.First;


            case BorderStatus.CornerOuter:
                // The quarter is the one diagonally opposite the single blocked cell in the
                // inner-corner numbering, so a blocked leftTop gives Third.
                if (!leftTopIsFree) return BorderQuarter.Third;
                if (!rightTopIsFree) return BorderQuarter.Fourth;
                if (!rightBottomIsFree) return BorderQuarter.First;
                return BorderQuarter.Second;

        }

        // Reached only for a status that none of the cases above handles.
        return BorderQuarter.First;
    }
}

/// <summary>
/// Shape and quarter for one grid corner; corners that need no border hold null instead.
/// </summary>
public class BorderInfo
{
    public BorderStatus BorderStatus;
    public BorderQuarter BorderQuarter;

    public BorderInfo(BorderStatus borderStatus, BorderQuarter borderQuarter)
    {
        BorderStatus = borderStatus;
        BorderQuarter = borderQuarter;
    }
}
