/*
 * Drops fruit candies into baskets. Each listed index lowers a fruit goal, plays its basket's eat
 * animation, starts a fly-to-basket tween and then runs the regular removal with the match effect.
 * Completion follows only the basket tweens, counting _fruitsMoved up to the number of listed
 * indexes.
 */
using UnityEngine;

public class BasketRemoveCandiesSubWork : BaseRemoveCandiesSubWork {

    private int _fruitsCount;
    private int _fruitsMoved;

    public BasketRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command) {
        RemoveCandies(command);
    }

    private void RemoveCandies(DestroyItemsCommand command) {
        this._fruitsCount = command.CandyIndexes.Count;
        foreach (var candyIndex in command.CandyIndexes) {
            PutFruitInBasket(candyIndex);
        }
    }

    private void PutFruitInBasket(Index2D index) {
       
        // Expects every listed index to hold a FruitCandyView and its cell view to be an
        // OrdynaryCellView with a basket.
        var fruit = (_fieldView.CandyViews.GetItem(index) as FruitCandyView);
        // Any fruit that is not a blackberry counts toward the Watermelon goal.
        EventsBus.Publish(new UpdateTargetsEvent(fruit.Type == FruitCandyView.FruitType.Blackberry ? TargetType.Blackberry : TargetType.Watermelon, -1));
        var view = _fieldView.CellViews.GetItem(index) as OrdynaryCellView;
        view.GetBasket().PlayEatCandyAnimation();
        GameTweenManager.Instance.BasketRemoveCandyTween(fruit, _fieldView.FieldDimensions.y, (item) => {
            _fruitsMoved++;
        });
        RemoveCandyIfExists(index, "Match3Effect");
        GameSoundsManager.PlayCollectFruitEffect();
    }

    public override bool IsDone {
        get {
            // The base removal counters are ignored; the work is done once every basket tween has
            // called back.
            return _fruitsMoved >= _fruitsCount;
        }
    }
}
