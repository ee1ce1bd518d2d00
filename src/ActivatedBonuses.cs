/// <summary>
/// Four flags for which bonuses are switched on, set together by the constructor; the inline notes
/// give each flag's in-game form.
/// </summary>
public struct ActivatedBonuses
{
    public bool Jocker;//rocket
    public bool Cross;//bomb
    public bool Twist;//disco ball
    public bool BonusResource;//timer
    public ActivatedBonuses(bool jocker, bool cross, bool twist, bool bonusResource)
    {
        Jocker = jocker;
        Cross = cross;
        Twist = twist;
        BonusResource = bonusResource;
    }
}
