/*
 * Carries a map from board index to candy, holding the caller's dictionary itself.
 */
using System.Collections.Generic;

public class AddCandiesCommand : ICommand
{
    public readonly Dictionary<Index2D, ICandy> Candies;

    public AddCandiesCommand(Dictionary<Index2D, ICandy> candies)
    {
        Candies = candies;
    }
}
