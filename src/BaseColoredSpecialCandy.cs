/// <summary>
/// Colored candy implementing ISpecialCandy; Activate only sets the activated flag, ignores
/// isUserAction, and nothing here clears it.
/// </summary>
public class BaseColoredSpecialCandy : BaseColoredCandy, ISpecialCandy
{
    private bool _isActivated;

    public BaseColoredSpecialCandy(CandyColors color) : base(color) { }

    public bool IsActivated { get { return _isActivated; } }
    
    public void Activate(bool isUserAction)
    {
        _isActivated = true;
    }
}
