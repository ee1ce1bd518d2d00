/*
 * Swaps two candy views by tweening each one to the other's position, and counts as done only
 * after both tween callbacks have run. The field view's index entries are swapped at once, while
 * the tweens are still running. A user swipe also plays a swipe effect at both candies.
 */
using UnityEngine;

public class SwitchCandiesWork : BaseFieldWork
{
    private const float FirstItemDeltaZ = -1f;

    private int _count;
    private int _total;

    public override bool IsDone { get { return _count == _total; } }

    public SwitchCandiesWork(ICandyFieldView fieldView, SwitchCandiesCommand command) : base(fieldView, command)
    {
        _total = 2;

        var first = _fieldView.CandyViews.GetItem(command.FirstIndex);
        var second = _fieldView.CandyViews.GetItem(command.SecondIndex);

        if (command.IsUserActionSwipe)
        {
			EffectsManager.PlayEffect("SwipeEffect", first.transform.position + new Vector3(0, 0, 0.2f));
			EffectsManager.PlayEffect("SwipeEffect", second.transform.position + new Vector3(0, 0, 0.2f));
		}

		var firstZeroPos = first.transform.localPosition;
        // The first candy travels shifted by -1 in local z, and its callback removes the shift on
        // arrival, so it ends exactly where the second started.
        first.transform.localPosition += new Vector3(0, 0, FirstItemDeltaZ);
		GameTweenManager.Instance.SwitchFirstCandyTween(first, second.transform.localPosition + new Vector3(0, 0, FirstItemDeltaZ),
			(view) =>
			{
				_count++;
				first.transform.localPosition -= new Vector3(0, 0, FirstItemDeltaZ);
			});
		GameTweenManager.Instance.SwitchSecondCandyTween(second, firstZeroPos,
			(view) => _count++);

        _fieldView.CandyViews.SetItem(command.FirstIndex, second);
        _fieldView.CandyViews.SetItem(command.SecondIndex, first);
    }
}
