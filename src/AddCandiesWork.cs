/// <summary>
/// Creates a view for each candy in the command, places it at its cell through InitView, stores it
/// in the field's candy views, and completes at once.
/// </summary>
public class AddCandiesWork : BaseAddWork {
    public AddCandiesWork(ICandyFieldView fieldView, AddCandiesCommand command) : base(fieldView, command) {
        foreach (var info in command.Candies) {
            AddCandyView(info.Key, info.Value);
        }
        _isDone = true;
    }

    private void AddCandyView(Index2D index, ICandy candy) {
        // An occupied cell is only logged: a new view is still created and replaces the old entry
        // in CandyViews.
        if (_fieldView.CandyViews.GetItem(index) != null) {
            UnityEngine.Debug.LogError("Candy {" + index.x + "," + index.y + "} already exists!");
        }
        var candyView = ViewFactory.CreateCandyView(candy);
        InitView(index, candyView.transform);
        _fieldView.CandyViews.SetItem(index, candyView);
	}
}
