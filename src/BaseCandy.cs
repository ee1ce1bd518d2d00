/// <summary>
/// Base for every candy: each capability flag defaults to true, and subclasses override individual
/// flags to opt out.
/// </summary>
public abstract class BaseCandy : ICandy
{
    public virtual bool IsDestoyable { get { return true; } }

    public virtual bool IsMatchable { get { return true; } }

    public virtual bool IsMixable { get { return true; } }

    public virtual bool IsMovable { get { return true; } }
}
