/*
 * Sets the command's timer value on the bomb view at its index. Done is set first, so a missing
 * bomb only logs an error and the work still ends.
 */
using UnityEngine;

public class UpdateBombTimerWork : BaseFieldWork
{
    public UpdateBombTimerWork(ICandyFieldView fieldView, UpdateBombTimerCommand command) : base(fieldView, command)
    {
        _isDone = true;

        var bombView = fieldView.CandyViews.GetItem(command.BombIndex) as BombCandyView;

        if (bombView == null)
        {
            Debug.LogError("Bomb not found in target index");
            return;
        }

        bombView.SetTimer(command.TimerValue);
    }
}
