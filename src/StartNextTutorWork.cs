/// <summary>
/// Asks for the next tutorial step and finishes at once.
/// </summary>
public class StartNextTutorWork : BaseFieldWork
{
    public StartNextTutorWork(ICandyFieldView fieldView, StartNextTutorCommand command) : base(fieldView, command)
    {
        EventsBus.Publish(new StartNextTutorEvent(false));
        _isDone = true;
    }
}
