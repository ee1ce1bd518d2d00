/// <summary>
/// Carries one float time delta, fixed at construction.
/// </summary>
public class ChangeTimeCommand : ICommand
{
    public readonly float DeltaTime;

    public ChangeTimeCommand(float deltaTime)
    {
        DeltaTime = deltaTime;
    }
}
