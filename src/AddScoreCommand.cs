/*
 * Collects score entries, each with an index, points, a delay before adding and an optional color.
 * Append defaults to no delay and no color.
 */
using System.Collections.Generic;

public class AddScoreCommand : ICommand
{
    public struct ScoreInfo
    {
        public Index2D Index;
        public int Score;
        public float AddDelay;
        public CandyColors? Color;
    }

    public readonly List<ScoreInfo> ScoresToAdd = new List<ScoreInfo>();

    public void Append(Index2D index, int score, float addDelay = 0, CandyColors? color = null)
    {
        ScoresToAdd.Add(new ScoreInfo { Index = index, Score = score, AddDelay = addDelay, Color = color });
    }
}
