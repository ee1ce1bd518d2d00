/// <summary>
/// Command with no data; only its type carries meaning.
/// </summary>
public class StartNextTutorCommand : ICommand
{
}
