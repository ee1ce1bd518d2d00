/*
 * Stops the hint tween on each hinted index that holds a candy view, skips empty cells, and
 * finishes at once.
 */
using UnityEngine;

public class HintStopWork : BaseFieldWork
{
    public HintStopWork(ICandyFieldView fieldView, HintStopCommand command) : base(fieldView, command)
    {
        foreach (Index2D index in command.Hint)
        {
            ICandyView candy = _fieldView.CandyViews.GetItem(index);
            if (candy != null)
            {
                GameTweenManager.Instance.HintStopTween(candy);
            }
        }

        _isDone = true;
    }
}
