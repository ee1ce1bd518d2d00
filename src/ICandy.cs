/// <summary>
/// Capability flags a candy exposes to field logic: whether it can be destroyed, matched, moved and
/// mixed.
/// </summary>
public interface ICandy
{
    bool IsDestoyable { get; }
    bool IsMatchable { get; }
    bool IsMovable { get; }
    bool IsMixable { get; }
}
