/// <summary>
/// Completes immediately in its constructor and changes nothing on the field.
/// </summary>
public class AddClambersTargetWork : BaseFieldWork {
    public const float ClamberYTopFieldDeltaPos = -1.75f;
    public AddClambersTargetWork(ICandyFieldView fieldView, AddClambersTargetCommand command) : base(fieldView, command) {
        _isDone = true;

    }
}
