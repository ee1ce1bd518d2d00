/// <summary>
/// Colorless special candy whose virtual Activate sets a one-way activated flag that subclasses may
/// override.
/// </summary>
public class BaseNotColoredSpecialCandy : BaseCandy, ISpecialCandy
{
    private bool _isActivated;

    public bool IsActivated { get { return _isActivated; } }

    public virtual void Activate(bool isUserAction)
    {
        _isActivated = true;
    }
}
