/*
 * Moves each candy view from its source index to its target index in one step: it places the view
 * at the target's world position, clears the source entry and stores the view at the target. Empty
 * sources are logged and skipped, and the work is done as soon as the constructor returns.
 */
using UnityEngine;

public class TeleportCandiesWork : BaseFieldWork
{
    public TeleportCandiesWork(ICandyFieldView fieldView, TeleportCandiesCommand command) : base(fieldView, command)
    {
        foreach (var teleportRecord in command.TeleportRecords)
        {
            ICandyView candyView = fieldView.CandyViews.GetItem(teleportRecord.Key);

            if (candyView == null)
            {
                Debug.LogError($"Can't teleport empty candy from {teleportRecord.Key} to {teleportRecord.Value}");
                continue;
            }
            
			candyView.transform.localPosition = GameFieldHelper.IndexToWorld(teleportRecord.Value, _fieldView.FieldDimensions);
            fieldView.CandyViews.SetItem(teleportRecord.Key, null);
            fieldView.CandyViews.SetItem(teleportRecord.Value, candyView);
        }

        _isDone = true;
    }
}
