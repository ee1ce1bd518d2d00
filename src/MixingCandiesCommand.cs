/*
 * Command collecting candies by field index for a mix, with a flag telling whether a booster
 * caused it; Add throws when an index is added twice.
 */
using System.Collections.Generic;

public class MixingCandiesCommand : ICommand
{
    private readonly Dictionary<Index2D, ICandy> _candies;

    public Dictionary<Index2D, ICandy> Candies
    {
        get { return _candies; }
    }

    public MixingCandiesCommand()
    {
        _candies = new Dictionary<Index2D, ICandy>();
    }

    public void Add(Index2D index, ICandy candy)
    {
        _candies.Add(index, candy);
    }

    public bool IsBoosterMixing { get; set; }
}
