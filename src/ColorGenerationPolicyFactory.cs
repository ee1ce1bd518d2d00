/*
 * Chooses the colour-generation policy for a level and defines the four policies. A global
 * override wins first, then a name forced by the level metadata and looked up in a shared table.
 * Otherwise the choice follows how many times the player has lost the level. Each policy only
 * supplies constants that CandyColorHelper reads for its draw.
 */
using System.Collections.Generic;

public static class ColorGenerationPolicyFactory
{
    /// <summary>
    /// The keys differ from each policy's Name (Neytral vs Neutral, Very Hard vs VeryHard), and
    /// ForceLevelPolicy must match the keys. The table hands out shared instances, while the
    /// loss-based path creates new ones.
    /// </summary>
    public static readonly Dictionary<string, IColorGenerationPolicy> AvailablePolicy;

    public static IColorGenerationPolicy MasterPolicy;

    static ColorGenerationPolicyFactory()
    {
        var availablePolicy = new Dictionary<string, IColorGenerationPolicy>();
        availablePolicy.Add("Easy", new EasyColorGenerationPolicy());
        availablePolicy.Add("Neytral", new NeytralColorGenerationPolicy());
        availablePolicy.Add("Hard", new DefaultColorGenerationPolicy());
        availablePolicy.Add("Very Hard", new VeryHardColorGenerationPolicy());
        AvailablePolicy = availablePolicy;

        MasterPolicy = null;
    }

    public static IColorGenerationPolicy GetPolicy(int levelId, LevelMetadata metadata)
    {
        if (MasterPolicy != null)
        {
            return MasterPolicy;
        }
        // An unknown forced name falls through to the loss-based choice instead of failing.
        if (metadata.ForceLevelPolicy != null && AvailablePolicy.ContainsKey(metadata.ForceLevelPolicy))
        {
            return AvailablePolicy[metadata.ForceLevelPolicy];
        }

        return GetPolicyForLevel(levelId, metadata);
    }

    static IColorGenerationPolicy GetPolicyForLevel(int levelId, LevelMetadata metadata)
    {
        LevelInfo info = GameDbController.Instance.GetLevelInfo(levelId);
        // A level with no stored info counts as zero losses.
        int levelLooses = info == null ? 0 : info.LooseCount;

        // Thresholds are checked from easiest down. With Easy 10, Neutral 5 and Hard 2, six losses
        // give Neutral and one loss gives VeryHard.
        if (levelLooses >= metadata.EasyPolicyLooses)
        {
            return new EasyColorGenerationPolicy();
        }

        if (levelLooses >= metadata.NeytralPolicyLooses)
        {
            return new NeytralColorGenerationPolicy();
        }
        if (levelLooses >= metadata.HardPolicyLooses)
        {
            return new DefaultColorGenerationPolicy();
        }

        return new VeryHardColorGenerationPolicy();
    }
}

/// <summary>
/// Recent colours become less likely: the weight is 3 minus one for each appearance among the last
/// three picks.
/// </summary>
public class DefaultColorGenerationPolicy : IColorGenerationPolicy
{
    public bool WeightedRandomEnabled
    {
        get { return true; }
    }

    public int SaveLastColorsCount
    {
        get { return 3; }
    }

    public int BaseWeight
    {
        get { return 3; }
    }

    public int WeightPerIntersection
    {
        get { return -1; }
    }

    public string Name
    {
        get { return "Hard"; }
    }
}

/// <summary>
/// Recent colours become more likely: the weight is 2 plus one for each appearance among the last
/// two picks.
/// </summary>
public class EasyColorGenerationPolicy : IColorGenerationPolicy
{
    public bool WeightedRandomEnabled
    {
        get { return true; }
    }

    public int SaveLastColorsCount
    {
        get { return 2; }
    }

    public int BaseWeight
    {
        get { return 2; }
    }

    public int WeightPerIntersection
    {
        get { return 1; }
    }

    public string Name
    {
        get { return "Easy"; }
    }
}

/// <summary>
/// The weighted draw is off, so colours are picked uniformly.
/// </summary>
public class NeytralColorGenerationPolicy : IColorGenerationPolicy
{
    public bool WeightedRandomEnabled
    {
        get { return false; }
    }

    public int SaveLastColorsCount
    {
        get { return 1; }
    }

    public int BaseWeight
    {
        get { return 1; }
    }

    public int WeightPerIntersection
    {
        get { return 0; }
    }

    public string Name
    {
        get { return "Neutral"; }
    }
}

/// <summary>
/// A colour picked once among the last two draws drops to weight 0, against 1 for the rest.
/// </summary>
public class VeryHardColorGenerationPolicy : IColorGenerationPolicy
{
    public bool WeightedRandomEnabled
    {
        get { return true; }
    }

    public int SaveLastColorsCount
    {
        get { return 2; }
    }

    public int BaseWeight
    {
        get { return 1; }
    }

    public int WeightPerIntersection
    {
        get { return -1; }
    }

    public string Name
    {
        get { return "VeryHard"; }
    }
}
