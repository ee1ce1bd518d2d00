/*
 * Starts the hint tween on each hinted index that holds a candy view, skips empty cells, and
 * finishes at once.
 */
using UnityEngine;

public class HintStartWork : BaseFieldWork
{

    public HintStartWork(ICandyFieldView fieldView, HintStartCommand command) : base(fieldView, command)
    {
        foreach (Index2D index in command.Hint)
        {
            ICandyView candy = _fieldView.CandyViews.GetItem(index);
            if (candy != null)
            {
                GameTweenManager.Instance.HintStartTween(candy);
            }
        }

        _isDone = true;
    }
}
