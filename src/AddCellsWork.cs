/*
 * Builds the views for newly added cells in one step. The scene's FieldBackBuilder lays out the
 * cells first. Then each cell's chain of child cells gets views attached to that cell's view, and
 * free cells get status sprites. Finally the filler targets are lowered by the fillers now on the
 * field, and the work marks itself done.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class AddCellsWork : BaseAddWork {
	public AddCellsWork(ICandyFieldView fieldView, AddCellsCommand command) : base(fieldView, command) {
        UnityEngine.Object.FindObjectOfType<FieldBackBuilder>().Build(fieldView, command.Cells);
        CreateSpecialCells(command.Cells);
        // Each filler type publishes a negative delta equal to its on-field count, e.g. 3 fillers
        // send -3 for Filler; a zero count publishes nothing.
        if (AppModel.LevelModel.FillersOnFieldCount > 0) {
            EventsBus.Publish(new UpdateTargetsEvent(TargetType.Filler, -AppModel.LevelModel.FillersOnFieldCount));
        }
        if (AppModel.LevelModel.Fillers2OnFieldCount > 0) {
            EventsBus.Publish(new UpdateTargetsEvent(TargetType.Filler2, -AppModel.LevelModel.Fillers2OnFieldCount));
        }
        if (AppModel.LevelModel.Fillers3OnFieldCount > 0) {
            EventsBus.Publish(new UpdateTargetsEvent(TargetType.Filler3, -AppModel.LevelModel.Fillers3OnFieldCount));
        }
        _isDone = true;
    }

    private void CreateSpecialCells(Dictionary<Index2D, ICell> cells) {
        foreach (var cell in cells) {
            if (cell.Value.GetChild != null) {
                CreateViewForCellChild(cell.Key, cell.Value.GetChild);
            }
            if (cell.Value as FreeCell != null) {
                ViewFactory.AddCellStatusSprites(_fieldView.CellViews.GetItem(cell.Key).transform, cell.Value as FreeCell);
            }
        }
    }
    
    /// <summary>
    /// Recurses down the GetChild chain, so a cell with child A whose child is B adds views for A,
    /// then B, all under the same index's cell view.
    /// </summary>
    private void CreateViewForCellChild(Index2D index, ICell cell) {
        AddCellView(index, cell);
        if (cell.GetChild != null) {
            CreateViewForCellChild(index, cell.GetChild);
        }
    }

    private void AddCellView(Index2D index, ICell cell) {
        var cellView = ViewFactory.CreateCellView(cell);
        // Cells the factory makes no view for are skipped, but the recursion still goes on to
        // their children.
        if (cellView == null) return;
        _fieldView.CellViews.GetItem(index).AddChild(cell, cellView);
    }
}
