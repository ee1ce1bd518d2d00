/*
 * Animates a cannon shooting jelly at a cell. A hidden placeholder jelly view is handed to the
 * cannon cell's StrikeJelly along with the spawn position. When the strike callback fires, the
 * placeholder is destroyed, the command's real cell view is attached to the spawn cell, a match
 * effect plays, and the work is done.
 */
using UnityEngine;

public class CannonSpawnCellWork : BaseFieldWork
{
    private CannonSpawnCellCommand _command;
    
    public CannonSpawnCellWork(ICandyFieldView fieldView, CannonSpawnCellCommand command) : base(fieldView, command)
    {
        _command = command;
        var cannon = fieldView.CellViews.GetItem(command.CannonIndex).GetChild(typeof(CannonCellView)) as CannonCellView;

        var cellView = ViewFactory.CreateCellView(new JellyCell());
        
        if (cellView == null)
        {
            return;
        }
        
        cellView.gameObject.SetActive(false);
        
        cannon.StrikeJelly(cellView, GameFieldHelper.IndexToWorld(command.SpawnIndex, _fieldView.FieldDimensions), OnJellyStriked, command.Cell is StarJellyCell);
    }

    private void OnJellyStriked(BaseCellView strikedCell)
    {
        Object.Destroy(strikedCell.gameObject);
        
        var jellyView = ViewFactory.CreateCellView(_command.Cell);
        _fieldView.CellViews.GetItem(_command.SpawnIndex).AddChild(_command.Cell, jellyView);

        if (_command.Cell is JellyCell)
        {
            // The fall clip plays only when the command's cell is a JellyCell.
            jellyView.animation.Play("JellyFall");
        }
        
        EffectsManager.PlayEffect("Match3Effect", jellyView.transform.position - new Vector3(0, 0, 1));

        _isDone = true;
    }
}
