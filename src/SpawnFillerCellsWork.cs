/*
 * Field work that completes within its constructor. It adds a view for each filler cell to spawn,
 * lowers the matching filler target by one, plays the add-filler sound once and schedules each
 * score effect as a task. A record whose cell already has that child, or whose view can't be
 * created, is logged and skipped.
 */
using UnityEngine;

public class SpawnFillerCellsWork : BaseFieldWork
{
    public SpawnFillerCellsWork(ICandyFieldView fieldView, SpawnFillerCellsCommand command) : base(fieldView, command)
    {
        foreach (var cellRecord in command.CellsToSpawn)
        {
            ICellView cellView = _fieldView.CellViews.GetItem(cellRecord.Key);
			if (cellView.GetChild(cellRecord.Value) != null)
            {
                Debug.LogWarning($"Cell {cellRecord.Value} already exists at {cellRecord.Key}");
                continue;
            }

            BaseCellView spawnedCellView = ViewFactory.CreateCellView(cellRecord.Value);

            if (spawnedCellView == null)
            {
                Debug.LogWarning($"Can't create cell view for {cellRecord.Value} at {cellRecord.Key}");
                continue;
            }

			cellView.AddChild(cellRecord.Value, spawnedCellView);
			FillerCell cell = cellRecord.Value as FillerCell;
			// Filler types 1, 2 and 3 each lower their own target by one; any other type index
			// changes no target.
			switch (cell.FillerTypeIndex)
			{
				case 1:
					EventsBus.Publish(new UpdateTargetsEvent(TargetType.Filler, -1));
					break;
				case 2:
					EventsBus.Publish(new UpdateTargetsEvent(TargetType.Filler2, -1));
					break;
				case 3:
					EventsBus.Publish(new UpdateTargetsEvent(TargetType.Filler3, -1));
					break;
			}
		}

        PlaySound();

        //Play scores effects
        foreach (var fieldIndex in command.ScoresForSpawnedCells.Keys)
        {
            // A copy captured by the lambda, so each task reads its own index.
            var index = fieldIndex;
            TaskManager.Instance.AddTask(new GameFieldActionTask(()=>PlayScoreEffect(index, command.ScoresForSpawnedCells[index])),
                0.3f);
        }

        _isDone = true;
    }

    private void PlaySound()
    {
        GameSoundsManager.PlayAddFillerEffect();
    }
}
