/// <summary>
/// A plain coloured candy; building one with the time bonus adds one to the level model's count of
/// time bonuses on the scene.
/// </summary>
public class OrdynaryCandy : BaseColoredCandy
{
    private readonly bool _withBonusTime;

    public bool WithBonusTime
    {
        get { return _withBonusTime; }
    }

    public OrdynaryCandy(CandyColors color, bool withBonusTime = false) : base(color)
    {
        _withBonusTime = withBonusTime;

        if (withBonusTime)
            AppModel.LevelModel.TimeBonusesCountAtScene++;
    }
}
