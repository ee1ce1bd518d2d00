/*
 * Recolors one candy by replacing it with the command's new candy. If a crystal sits in the
 * changer cell, it first plays its change effect, and the swap runs 0.48 s later in the task
 * manager's unscaled mode. The work is done once the new candy view is added.
 */
using UnityEngine;

public class ChangeCandyColorWork : BaseChangeCandyWork
{
    public ChangeCandyColorWork(ICandyFieldView fieldView, ChangeCandyColorCommand command) : base(fieldView, command)
    {
        var crystal = fieldView.CellViews.GetItem(command.ChangerIndex).GetChild(typeof(CrystalCellView)) as CrystalCellView;

        Vector3 worldPos = GameFieldHelper.IndexToWorld(command.CandyIndex, _fieldView.FieldDimensions);
        if (crystal != null)
        {
            crystal.PlayChangeEffect(worldPos);

            TaskManager.Instance.AddTask(new GameFieldActionTask(() =>
            {
                ChangeCandyAtIndex(command.CandyIndex, command.NewCandy);
            }), 0.48f, null, TaskManager.TimeoutMode.Unscaled);

        }
        else
        {
            ChangeCandyAtIndex(command.CandyIndex, command.NewCandy);
        }
    }
    
    protected override void OnCandyAdded(ICandyView candy)
    {
        _isDone = true;
    }
}
