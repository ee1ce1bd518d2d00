/// <summary>
/// Carries no data; it tells the view that the level has a clamber target.
/// </summary>
public class AddClambersTargetCommand : ICommand
{
}
