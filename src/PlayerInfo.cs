/// <summary>
/// Player settings and progress: sound and music toggles, current level index and lives. The
/// parameterless constructor leaves everything false or zero.
/// </summary>
public class PlayerInfo
{
    public bool SoundIsEnabled;
    public bool MusicIsEnabled;
    public int CurentLevelIndex;
    public int Lifes;

    public PlayerInfo() { }

    /// <summary>
    /// constructor
    /// </summary>
    public PlayerInfo(bool soundIsEnabled, bool musicIsEnabled,
        int curentLevelIndex, int lifes)
    {
        SoundIsEnabled = soundIsEnabled;
        MusicIsEnabled = musicIsEnabled;
        CurentLevelIndex = curentLevelIndex;
        Lifes = lifes;
    }
}
