/// <summary>
/// Candy that keeps a settable ActivationIndex across its two activations.
/// </summary>
public interface ITwoActivationCandy
{
    int ActivationIndex { get; set; }
}
