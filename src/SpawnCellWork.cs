/*
 * Adds one cell overlay to a grid cell in a single step, playing its sound and adjusting level
 * goals. It marks itself done on every path, including when the overlay already exists or no view
 * can be made for it.
 */
using UnityEngine;

public class SpawnCellWork : BaseFieldWork
{
    public SpawnCellWork(ICandyFieldView fieldView, SpawnCellCommand command) : base(fieldView, command)
    {
        var cellView = _fieldView.CellViews.GetItem(command.SpawnIndex);

        if(cellView.GetChild(command.Cell) != null)
        {
            Debug.LogWarning("Cell " + command.Cell + " already exists at " + command.SpawnIndex);

            _isDone = true;

            return;
        }

        var view = ViewFactory.CreateCellView(command.Cell);

        if (view == null)
        {
            Debug.LogWarning("Can't create cell view for " + command.Cell + " at " + command.SpawnIndex);

            _isDone = true;

            return;
        }

        cellView.AddChild(command.Cell, view);
        PlaySound(command.Cell);

        // A new popcorn overlay raises the popcorn goal by one, while a filler lowers its own
        // filler goal.
        if (command.Cell is PopcornCell)
        {
            EventsBus.Publish(new UpdateTargetsEvent(TargetType.Popcorn, 1));
        }

        if (command.Cell is FillerCell)
        {
            // Only filler type indexes 1 to 3 map to a goal; any other index publishes nothing.
            switch((command.Cell as FillerCell).FillerTypeIndex)
            {
                case 1: EventsBus.Publish(new UpdateTargetsEvent(TargetType.Filler, -1)); break;
                case 2: EventsBus.Publish(new UpdateTargetsEvent(TargetType.Filler2, -1)); break;
                case 3: EventsBus.Publish(new UpdateTargetsEvent(TargetType.Filler3, -1)); break;
            }
        }

        _isDone = true;
    }

    private void PlaySound(ICell cell)
    {
        if(cell is PopcornCell)
        {
            GameSoundsManager.PlayAddMudEffect();
        }

        if (cell is FillerCell)
        {
            GameSoundsManager.PlayAddFillerEffect();
        }
    }
}
