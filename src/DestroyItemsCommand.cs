/*
 * Command describing one destruction step: candy indexes to remove, removed cells paired with
 * their indexes, per-index score tables, an optional cause and a timeout. Constructors take any
 * mix of candies and cells, and the Append methods add more and return the same instance so calls
 * chain. Both score tables sum repeated indexes, so several hits on one index add up.
 */
using System.Collections.Generic;

public class DestroyItemsCommand : ICommand
{
    /// <summary>
    /// Cause of a destruction: its kind, the field index it came from, and two untyped extra values
    /// whose meaning depends on the kind.
    /// </summary>
    public class RemoveSource
    {
        public RemoveSources SourceType;
        public Index2D SourceIndex;
        public object AdditionalData;
        public object AdditionalData2;

        /// <summary>
        /// Without an index argument SourceIndex is default(Index2D).
        /// </summary>
        public RemoveSource(RemoveSources sourceType, Index2D sourceIndex = default, object additionalData = null, object additionalData2 = null)
        {
            SourceType = sourceType;
            SourceIndex = sourceIndex;
            AdditionalData = additionalData;
            AdditionalData2 = additionalData2;
        }
    }

    public enum RemoveSources
    {
        Twist,
        DoubleTwist,
        Cross,
        JockerSerias,
        JockerAll,
        JockerChange,
        CrossTwist,
        Basket,
        BeeSingle,
        BeeLine,
        BeeBoom,
        HiveBooster
    }

    private readonly RemoveSource _removeSource;
    public RemoveSource Source { get { return _removeSource; } }
    public float Timeout;
    
    /// <summary>
    /// Lists are created at field initialization, so every constructor leaves them non-null even
    /// when given no items.
    /// </summary>
    private readonly List<Index2D> _candyIndexes = new List<Index2D>();
    private readonly List<KeyValuePair<Index2D, ICell>> _cellsToRemove = new List<KeyValuePair<Index2D, ICell>>();
    /// <summary>
    /// The dictionary references cannot be replaced, but callers can still change their contents.
    /// </summary>
    public readonly Dictionary<Index2D, int> ScoresForRemovedCells = new Dictionary<Index2D, int>();
    public readonly Dictionary<Index2D, int> ScoresForRemovedCandy = new Dictionary<Index2D, int>();

    /// <summary>
    /// The source may stay null; nothing checks it.
    /// </summary>
    public DestroyItemsCommand(RemoveSource removeSource = null)
    {
        _removeSource = removeSource;
    }
    
    /// <summary>
    /// AddRange copies the elements, so later changes to the passed sequence do not reach the
    /// command.
    /// </summary>
    public DestroyItemsCommand(IEnumerable<Index2D> candyIndexes, RemoveSource removeSource = null)
    {
        _candyIndexes.AddRange(candyIndexes);
        _removeSource = removeSource;
    }

    public DestroyItemsCommand(IEnumerable<KeyValuePair<Index2D, ICell>> cellsToRemove, RemoveSource removeSource = null)
    {
        _cellsToRemove.AddRange(cellsToRemove);
        _removeSource = removeSource;
    }

    public DestroyItemsCommand(IEnumerable<Index2D> candyIndexes, IEnumerable<KeyValuePair<Index2D, ICell>> cellsToRemove, RemoveSource removeSource = null)
    {
        _candyIndexes.AddRange(candyIndexes);
        _removeSource = removeSource;
        _cellsToRemove.AddRange(cellsToRemove);
    }

    /// <summary>
    /// Duplicate indexes are kept; neither the list nor this method filters them.
    /// </summary>
    public DestroyItemsCommand AppendCandies(Index2D index)
    {
        _candyIndexes.Add(index);
        return this;
    }

    public DestroyItemsCommand AppendCandies(IEnumerable<Index2D> indexes)
    {
        _candyIndexes.AddRange(indexes);
        return this;
    }

    public DestroyItemsCommand AppendCells(Index2D index, ICell cell)
    {
        _cellsToRemove.Add(new KeyValuePair<Index2D, ICell>(index, cell));
        return this;
    }

    public DestroyItemsCommand AppendCells(IEnumerable<KeyValuePair<Index2D, ICell>> cellsToRemove)
    {
        _cellsToRemove.AddRange(cellsToRemove);
        return this;
    }

    /// <summary>
    /// Adds to any existing entry for the index, so 10 then 5 for the same cell stores 15.
    /// </summary>
    public DestroyItemsCommand AppendScoresForCells(IEnumerable<KeyValuePair<Index2D, int>> scoresForCells)
    {
        foreach (var pair in scoresForCells)
        {
            if (!ScoresForRemovedCells.ContainsKey(pair.Key))
                ScoresForRemovedCells.Add(pair.Key, pair.Value);
            else ScoresForRemovedCells[pair.Key] += pair.Value;
        }

        return this;
    }

    public DestroyItemsCommand AppendScoresForCandy(Index2D candyIndex, int score)
    {
        if (!ScoresForRemovedCandy.ContainsKey(candyIndex))
            ScoresForRemovedCandy.Add(candyIndex, score);
        else ScoresForRemovedCandy[candyIndex] += score;
        return this;
    }

    /// <summary>
    /// Delegates each pair to AppendScoresForCandy, so duplicates inside the sequence also sum.
    /// </summary>
    public DestroyItemsCommand AppendScoresForCandies(IEnumerable<KeyValuePair<Index2D, int>> scoresForCandies)
    {
        foreach (var pair in scoresForCandies)
            AppendScoresForCandy(pair.Key, pair.Value);
        return this;
    }

    /// <summary>
    /// Returns the live list, not a copy; callers adding to it change the command.
    /// </summary>
    public List<KeyValuePair<Index2D, ICell>> CellsToRemove { get { return _cellsToRemove; } }

    public List<Index2D> CandyIndexes { get { return _candyIndexes; } }
}
