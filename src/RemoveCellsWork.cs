/*
 * Starts a removal tween for each cell overlay named in the command that currently has a view, and
 * finishes once every started tween has reported back. Each tween's completion destroys the
 * overlay on its grid cell and publishes a minus-one update to the level goal matching the
 * overlay's type, so goal counters move only as the animations end.
 */
using DG.Tweening;
using UnityEngine;

public class RemoveCellsWork : BaseFieldWork
{
    private int _count;
    /// <summary>
    /// _total counts tweens started and _count those finished; IsDone compares them, so when no
    /// overlay views are found both stay 0 and the work is done at once.
    /// </summary>
    private int _total;

    public RemoveCellsWork(ICandyFieldView fieldView, RemoveCellsCommand command) : base(fieldView, command)
    {
        foreach (var pair in command.CellsToRemove)
        {
            var cellView = fieldView.CellViews.GetItem(pair.Key);
            var cellView_ = cellView.GetChild(pair.Value);

            if (cellView_ != null)
            {
                GameTweenManager.Instance.RemoveCellTween(cellView_, destroyedObject =>
                {
                    cellView.DestroyChild(pair.Value);
                    _count++;

                    if (pair.Value is JellyCell)
                    {
                        EventsBus.Publish(new UpdateTargetsEvent(TargetType.Jelly, -1));
                    }

                    if (pair.Value is StarJellyCell)
                    {
                        EventsBus.Publish(new UpdateTargetsEvent(TargetType.JellyStars, -1));
                    }

                    // Only the root part of a locked or gum overlay lowers its goal, so a piece
                    // spread over several cells counts once.
                    if ((pair.Value is LockedCell) && (pair.Value as LockedCell).IsRoot)
                    {
                        EventsBus.Publish(new UpdateTargetsEvent(TargetType.Locks, -1));
                    }

                    if (pair.Value is IceCell)
                    {
                        EventsBus.Publish(new UpdateTargetsEvent(TargetType.Ice, -1));
                    }

                    if (pair.Value is PopcornCell)
                    {
                        EventsBus.Publish(new UpdateTargetsEvent(TargetType.Popcorn, -1));
                    }

                    if ((pair.Value is GumCell) && (pair.Value as GumCell).IsRoot)
                    {
                        EventsBus.Publish(new UpdateTargetsEvent(TargetType.Gum, -1));
                    }
                });

                _total++;
            }
        }

        _isDone = true;
    }

    public override bool IsDone { get { return _count == _total; } }
}
