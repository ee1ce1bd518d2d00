/// <summary>
/// Named settings for picking candy colors: a weighted-random switch, how many recent colors to
/// keep, and the weights.
/// </summary>
public interface IColorGenerationPolicy
{
    bool WeightedRandomEnabled { get; }
    int SaveLastColorsCount { get; }
    int BaseWeight { get; }
    int WeightPerIntersection { get; }
    string Name { get; }
}
