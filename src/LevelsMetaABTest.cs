/// <summary>
/// Chooses where the level files are read from in Resources.
/// </summary>
public class LevelsMetaABTest
{
    private const string LevelsFolder = "Metadata/Levels/";

    public string GetMetaPath(int levelIndex)
    {
        return LevelsFolder + "level_" + levelIndex;
    }
}
