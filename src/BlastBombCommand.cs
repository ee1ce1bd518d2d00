/// <summary>
/// Carries the board index of the bomb to blast, fixed at construction.
/// </summary>
public class BlastBombCommand : ICommand
{
    public readonly Index2D BombIndex;

    public BlastBombCommand(Index2D bombIndex)
    {
        BombIndex = bombIndex;
    }
}
