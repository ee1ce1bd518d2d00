/// <summary>
/// One level's saved progress. IsBonus is true when the flag was passed in or the id is at least
/// BonusIdFrom, so id 10003 counts as bonus even with isBonus false.
/// </summary>
public class LevelInfo
{
    public const int BonusIdFrom = 10000;

    public int LevelId;
    public int Score;
    public int StarsCount;
    public int LooseCount;
    public bool UnlockShowed;
    bool _isBonus;

    public bool IsBonus
    {
        get { return _isBonus || LevelId >= BonusIdFrom;}
    }

    public LevelInfo(int levelId, int score, int starsCount, bool unlockShowed = false, bool isBonus = false, int looseCount = 0)
    {
        LevelId = levelId;
        Score = score;
        StarsCount = starsCount;
        LooseCount = looseCount;
        UnlockShowed = unlockShowed;
        _isBonus = isBonus;
    }
}
