/*
 * Slides the first candy onto the second candy's position, 0.2 further along z. On arrival it
 * updates removal targets, shrinks and destroys the candy, and marks the work done.
 */
using UnityEngine;

public class AggregateCandiesWork : BaseFieldWork {
    public AggregateCandiesWork(ICandyFieldView fieldView, AggregateCandiesCommand command) 
        : base(fieldView, command) {
        var firstChecker = _fieldView.CandyViews.GetItem(command.FirstIndex);
        var secondChecker = _fieldView.CandyViews.GetItem(command.SecondIndex);

        GameTweenManager.Instance.AggregateCandyTween(firstChecker, secondChecker.transform.localPosition + new Vector3(0, 0, 0.2f), view => {
            UpdateRemoveTargets(view);
            GameTweenManager.Instance.RemoveCandyTween(firstChecker, candyView => {
                candyView.DestroyCandy(false);
            });
            _isDone = true;
        });

        // The first cell is cleared at once, before the tween ends, while the lambdas still hold
        // the moving view.
        _fieldView.CandyViews.SetItem(command.FirstIndex, null);
    }
}
