/// <summary>
/// Event carrying a finished level's final score and earned stars.
/// </summary>
public class LevelFinishedEvent: IEvent
{
    public int Score, Stars;

    public LevelFinishedEvent(int score, int stars)
    {
        Score = score;
        Stars = stars;
    }
}
