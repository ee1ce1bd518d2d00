/// <summary>
/// A step for the field view; FieldWorkRegistry maps each command type to the work that plays it.
/// </summary>
public interface ICommand
{
}
