/*
 * Adds the command's delta to the displayed time left without going below zero (5 plus -8 gives
 * 0), then finishes at once.
 */
using UnityEngine;

public class ChangeTimeWork : BaseFieldWork
{
    public ChangeTimeWork(ICandyFieldView fieldView, ChangeTimeCommand command) : base(fieldView, command)
    {
        var newViewTimeLeft = AppModel.LevelModel.ViewTimeLeft + command.DeltaTime;
        AppModel.LevelModel.ViewTimeLeft = Mathf.Max(0, newViewTimeLeft);
        _isDone = true;
    }
}
