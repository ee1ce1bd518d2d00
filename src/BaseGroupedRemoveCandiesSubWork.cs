/*
 * Provides shared helpers for removals that act around one source cell. The helpers clear every
 * candy and cell listed in the command, push the surviving candies outward in an explosion, and
 * find the cells on a square ring at a given Chebyshev distance from the source.
 * CalcMaxPositionFormTwist gives the largest ring distance along the source's row and column. A
 * caller can then remove rings out to that distance with RemoveCandiesAndCellsInPositonFromSource.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BaseGroupedRemoveCandiesSubWork : BaseRemoveCandiesSubWork
{

    public BaseGroupedRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command)
    {
    }

    protected void RemoveAllCandiesAndCells(DestroyItemsCommand command)
    {
        // Candies are removed before cells, using the effect name paired with each cell entry.
        foreach (var candyIndex in command.CandyIndexes)
        {
            RemoveCandyIfExists(candyIndex, "SimpleDesroyEffect");
        }

        foreach (var keyValuePair in command.CellsToRemove)
        {
            RemoveCellIfExists(keyValuePair.Key, keyValuePair.Value);
        }
    }

    /// <summary>
    /// Returns the absolute Time.time at which the explosion and its slowest candy push will have
    /// finished.
    /// </summary>
    protected float PlayExplosionAnimation(Index2D sourceIndex, int removeRadius)
    {
        Vector2 crossPos = GameFieldHelper.IndexToWorld(sourceIndex, _fieldView.FieldDimensions, 0, 0);
        // Cell size is taken as the field width divided by nine.
        float oneCellSize = _fieldView.FieldDimensions.x / 9f;
        float maxTimeout = 0f;
        _fieldView.CandyViews.ForEach((int x, int y, ICandyView candy) =>
        {
            ICellView cell = _fieldView.CellViews.GetItem(x,y);
            // Candies in lock or popcorn cells stay put, as do candies being destroyed and the
            // source candy itself.
            bool skip = cell != null && (cell.GetChild(typeof(LockCellView)) != null || cell.GetChild(typeof(PopcornCellView)) != null);
            if (candy != null && !skip && !Command.CandyIndexes.Contains(new Index2D(x, y)))
            {
                if (x != sourceIndex.x || y != sourceIndex.y)
                {
                    TweenPosition tween = candy.gameObject.GetComponent<TweenPosition>();
                    if (tween != null && tween.enabled)
                        return;

                    Vector2 direction = ((Vector2) candy.transform.localPosition - crossPos);
                    // Push strength shrinks as distance grows and reaches zero at half the field
                    // diagonal, scaled by CrossExplosionCellPercent and kept within 0..1.
                    float alpha = Mathf.Clamp((1 - 2 * direction.magnitude / _fieldView.FieldDimensions.magnitude) * FieldSettings.CrossExplosionCellPercent, 0f, 1f);
                    // Each axis moves by its sign, but a candy on the source row or column does
                    // not move along that axis.
                    Vector3 dest = candy.transform.localPosition + alpha * oneCellSize * new Vector3(x == sourceIndex.x ? 0f : Mathf.Sign(direction.x), y == sourceIndex.y ? 0f : Mathf.Sign(direction.y));
                    // Push delay grows with distance beyond removeRadius+1 cells. A candy at
                    // exactly that distance starts at 0, and the longest delay is 0.5 s.
                    float timeout = 0.5f * Mathf.Clamp((direction.magnitude - (removeRadius + 1) * oneCellSize) / _fieldView.FieldDimensions.magnitude, 0f, 1f);
                    if (timeout > maxTimeout)
                    {
                        maxTimeout = timeout;
                    }
                    GameTweenManager.Instance.ExplosionCandyTween(candy, dest, timeout);
                }
            }
        });
        return Time.time + FieldSettings.CrossExplosionEffectTime + maxTimeout;
    }

    protected void RemoveCandiesAndCellsInPositonFromSource(Index2D sourceIndex, int positionFromSource)
    {
        List<Index2D> indexes = GetIndexesToRemoveInPositionFromSource(sourceIndex, positionFromSource);
        
        indexes.ForEach(index => RemoveCandyWithCellsIfExists(index, "SimpleDesroyEffect"));
    }

    protected int CalcMaxPositionFormTwist(Index2D sourceIndex)
    {
        int maxPositionFromTwist = 0;
        Command.CandyIndexes.ForEach(index => UpdateMaxPositionFromTwist(index, sourceIndex, ref maxPositionFromTwist));
        Command.CellsToRemove.ForEach(record => UpdateMaxPositionFromTwist(record.Key, sourceIndex, ref maxPositionFromTwist));

        return maxPositionFromTwist;
    }

    private void UpdateMaxPositionFromTwist(Index2D index, Index2D sourceIndex, ref int maxPositionFromTwist)
    {
        // Only indexes on the source's row or column count, so diagonal entries never raise the
        // maximum.
        if (index.x != sourceIndex.x && index.y != sourceIndex.y)
            return;

        // Chebyshev distance. For source (4,4) and index (4,7) it is 3.
        var positionFromSource = Mathf.Max(Mathf.Abs(index.x - sourceIndex.x), Mathf.Abs(index.y - sourceIndex.y));
        if (positionFromSource > maxPositionFromTwist)
            maxPositionFromTwist = positionFromSource;
    }

    protected List<Index2D> GetIndexesToRemoveInPositionFromSource(Index2D sourceIndex, int positionFromSource)
    {
        // Distance 0 yields only the source, even if the command does not list it.
        if (positionFromSource == 0)
            return new List<Index2D> { sourceIndex };

        var indexes = Command.CandyIndexes.FindAll(index => IndexInPositionFromCandy(positionFromSource, index, sourceIndex));
        // Cell keys already taken from the candy list are skipped, so each index appears once.
        indexes.AddRange(Command.CellsToRemove.FindAll(pair => !indexes.Contains(pair.Key) && IndexInPositionFromCandy(positionFromSource, pair.Key, sourceIndex)).Select(pair => pair.Key));

        return indexes;
    }

    private static bool IndexInPositionFromCandy(int deltaPos, Index2D checkIndex, Index2D candyIndex)
    {
        int deltaX = Mathf.Abs(checkIndex.x - candyIndex.x);
        int deltaY = Mathf.Abs(checkIndex.y - candyIndex.y);
        // This tests for the square ring at distance deltaPos. For candy (4,4) and deltaPos 2,
        // (6,5) gives dx=2, dy=1, so it is true, while (5,5) is false.
        return (deltaX == deltaPos && deltaY <= deltaPos) || (deltaY == deltaPos && deltaX <= deltaPos);
    }
}
