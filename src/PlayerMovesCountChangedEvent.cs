/// <summary>
/// Event carrying how many moves the player has left.
/// </summary>
public class PlayerMovesCountChangedEvent : IEvent
{
    public int MovesCountLeft;

    public PlayerMovesCountChangedEvent(int movesCountLeft)
    {
        MovesCountLeft = movesCountLeft;
    }
}
