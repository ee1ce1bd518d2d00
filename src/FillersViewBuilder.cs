/*
 * Adds filler views to cells on the field and stitches them to adjacent fillers. AppendFillersView
 * first computes borders for the whole field with the new cells included. It then spawns each new
 * filler, adds a connector sprite toward every adjacent filler and refreshes that neighbour's
 * borders. Finally it refreshes the borders of the remaining existing fillers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FillersViewBuilder : AdvancedGameBehaviour
{
    public GameObject FillerCellPrefab;

    public GameObject FillersConnector;

    public GameObject CornerOuter;

    public GameObject ConerInner;

    public GameObject Line;

    /// <summary>
    /// Left, up, right and down neighbours; diagonal fillers get no connector.
    /// </summary>
    private static Index2D[] _checkConnectorsShifts = new Index2D[]{
        new Index2D(-1, 0),
        new Index2D(0, -1),
        new Index2D(1, 0),
        new Index2D(0, 1)
    };

    public void AppendFillersView(ICandyFieldView fieldView, List<KeyValuePair<Index2D, ICell>> fillerCells)
    {
        var indexes = fillerCells.Select(pair => pair.Key).ToList();
        var bordersInfo = FillersBorderCalc.GetFillersBorders(fieldView, indexes);
        SpawnAndConnectNewFillers(fieldView, fillerCells, bordersInfo);
        // The new indexes are skipped here because their borders were already set when they
        // spawned.
        UpdateFillersBorders(fieldView, bordersInfo, indexes);
    }

    private void UpdateFillersBorders(ICandyFieldView fieldView, Dictionary<Index2D, FillerBorderInfo> borderInfos, List<Index2D> ignoreIndexes)
    {
        foreach (var borderInfo in borderInfos)
        {
            if (ignoreIndexes.Contains(borderInfo.Key))
            {
                continue;
            }

            // GetChild may return null if the cell has no filler child, in which case that entry
            // is left as is.
            var cellView = fieldView.CellViews.GetItem(borderInfo.Key).GetChild(typeof(FillerCellView));
            if (cellView != null)
            {
                cellView.gameObject.GetComponent<FillerBorder>().UpdateBorders(borderInfo.Value);
            }
        }
    }

    /// <summary>
    /// Cells are handled in list order, and a new cell counts as a neighbour for later ones, so
    /// each adjacent pair of new cells gets exactly one connector, added when the second one
    /// spawns.
    /// </summary>
    private bool SpawnAndConnectNewFillers(ICandyFieldView fieldView, List<KeyValuePair<Index2D, ICell>> fillerCells, Dictionary<Index2D, FillerBorderInfo> borderInfos)
    {
        foreach (var fillerCell in fillerCells)
        {
            var cellView = fieldView.CellViews.GetItem(fillerCell.Key);
            if (cellView.GetChild(fillerCell.Value) != null)
            {
                Debug.LogWarning($"Cell {fillerCell.Value} already exists at {fillerCell.Key}");
                // Stops at the first failure; cells already spawned in this loop stay in place,
                // and the caller ignores the result.
                return false;
            }

            var newViewGo = ViewFactory.CreateCellView(fillerCell.Value);
            if (newViewGo == null)
            {
                Debug.LogWarning($"Can't create cell view for {fillerCell.Value} at {fillerCell.Key}");
                return false;
            }

            cellView.AddChild(fillerCell.Value, newViewGo);
            AddFillerConnectorsAndUpdateNeighborsBorders(fieldView, fillerCell.Key, borderInfos);
            // The key is present because every new index inside the field was marked as a filler
            // before the dictionary was built.
            var info = borderInfos[fillerCell.Key];
            newViewGo.GetComponent<FillerBorder>().UpdateBorders(info);
        }

        return true;
    }

    private void AddFillerConnectorsAndUpdateNeighborsBorders(ICandyFieldView fieldView, Index2D newCellIndex, Dictionary<Index2D, FillerBorderInfo> borderInfos)
    {
        foreach (var shift in _checkConnectorsShifts)
        {
            var sidePosition = newCellIndex + shift;
            if (!fieldView.CellViews.Contains(sidePosition))
            {
                continue;
            }
            var sidePositionCellView = fieldView.CellViews.GetItem(sidePosition);
            if (sidePositionCellView == null)
            {
                continue;
            }
            var sidePositionFillerCellView = sidePositionCellView.GetChild(typeof(FillerCellView));
            if (sidePositionFillerCellView == null)
            {
                continue;
            }

            AddConnector(fieldView, newCellIndex, sidePosition);
            // This neighbour already has a filler child, so it was a filler when the dictionary
            // was built and has an entry.
            var info = borderInfos[sidePosition];
            sidePositionFillerCellView.gameObject.GetComponent<FillerBorder>().UpdateBorders(info);
        }
    }

    private void AddConnector(ICandyFieldView fieldView, Index2D cell1Index, Index2D cell2Index)
    {
        var connector = CreateSprite("FillersConnector", FillersConnector);
        // Cells in the same column touch vertically and the connector keeps its prefab
        // orientation; horizontal neighbours turn it by 90 degrees.
        var isVertical = (cell1Index.x == cell2Index.x);

        var connectorTransform = connector.transform;
        connectorTransform.parent = transform;
        // Midpoint of the two cell centres, so the connector covers the seam between them.
        var mediumPos = (Vector3)(GameFieldHelper.IndexToWorld(cell1Index, fieldView.FieldDimensions) + GameFieldHelper.IndexToWorld(cell2Index, fieldView.FieldDimensions))/2;
        // Depth is offset from the connector's own BaseCellView DeltaDepth, so the prefab must
        // carry that component.
        mediumPos.z = connector.GetComponent<BaseCellView>().DeltaDepth + 0.4f;
        connectorTransform.localPosition = mediumPos;

        if (!isVertical)
        {
            connectorTransform.localEulerAngles = new Vector3(0f, 0f, 90f);
        }
    }

    private GameObject CreateSprite(string goName, GameObject prefab) 
    {
        var instance = Instantiate(prefab);
        instance.name = goName;
        return instance;
    }
}
