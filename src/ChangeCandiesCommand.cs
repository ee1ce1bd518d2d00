/*
 * Collects index and candy pairs in append order, with a ScoreForCandy fixed at construction.
 * OnCandyChanged is a callback that stays null unless a caller sets it.
 */
using System;
using System.Collections.Generic;

public class ChangeCandiesCommand : ICommand
{
    public readonly List<KeyValuePair<Index2D, ICandy>> CandiesToChange = new List<KeyValuePair<Index2D, ICandy>>();
    public readonly int ScoreForCandy;
    public Action<Index2D> OnCandyChanged;

    public ChangeCandiesCommand(int scoreForCandy)
    {
        ScoreForCandy = scoreForCandy;
    }

    public void Append(Index2D index, ICandy candy)
    {
        CandiesToChange.Add(new KeyValuePair<Index2D, ICandy>(index, candy));
    }

    public void Append(List<KeyValuePair<Index2D, ICandy>> candies)
    {
        CandiesToChange.AddRange(candies);
    }
}
