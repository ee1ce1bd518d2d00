/// <summary>
/// Switches the candy view at each listed index into its activated state, logging and skipping
/// empty cells, and finishes inside the constructor.
/// </summary>
public class ActivateSpecialCandiesWork : BaseFieldWork {
    public ActivateSpecialCandiesWork(ICandyFieldView fieldView, ActivateSpecialCandiesCommand command) : base(fieldView, command) {
        foreach (var index in command.Indexes) {
            var candy = fieldView.CandyViews.GetItem(index);
            if (candy == null) {
                UnityEngine.Debug.LogError("Can't activate candy in empty cell!");
                continue;
            }
            candy.EnableActivatedState();
        }
        _isDone = true;
    }
}
