/*
 * Finds matches inside a rectangular part of the candy field and returns them as one list.
 * Vertical and horizontal runs are scanned first; FindCrossMatches then removes intersecting pairs
 * from those two lists and turns them into cross matches. Squares of four are found separately,
 * and where one overlaps another match RemoveMatchIntersections keeps only one of the two. Every
 * scan decides whether a cell can take part through CandyCanBeMached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public static class MatchesFinder
{
    public const int MinimumMatchLenght = 3;

    public static List<ICombinationInfo> FindAllMatches(ICandyField field,int fromX = 0, int fromY = 0, int width = 9, int height = 9)
    {
        // The region is cut so it never reaches past 9 on either axis: fromX = 7 with width = 5
        // gives newWidth = 2, scanning columns 7 and 8.
        int newWidth = Mathf.Min(width, 9 - fromX);
        int newHeight = Mathf.Min(height, 9 - fromY);
        var verticalMatches = FindVerticalMatches(field,fromX,fromY,newWidth,newHeight);
        var horisontalMatches = FindHorisontalMatches(field,fromX,fromY,newWidth,newHeight);
        // Runs before the line lists are copied into result, because it removes the runs it pairs
        // into crosses from verticalMatches and horisontalMatches.
        var crossMatches = FindCrossMatches(verticalMatches, horisontalMatches);
        var squareMatches =FindSquareMatches(field, fromX, fromY, newWidth, newHeight);
        var result = new List<ICombinationInfo>();
        result.AddRange(verticalMatches.ToArray());
        result.AddRange(horisontalMatches.ToArray());
        result.AddRange(crossMatches.ToArray());
        if (squareMatches.Count > 0)
            RemoveMatchIntersections(squareMatches, result);
            
        result.AddRange(squareMatches.ToArray());
        LogMatches(result);
        return result;
    }

    /// <summary>
    /// Resolves each overlap in place: a Match3 or Match4Row keeps its place and the square is
    /// dropped, while any other type is removed from otherMatches and the inner loop stops, since
    /// that match is gone. The i-- and j-- revisit the element that slid into the removed slot.
    /// </summary>
    private static void RemoveMatchIntersections(List<SquareMatchCombinationInfo> squareMatches, List<ICombinationInfo> otherMatches)
    {
        for (int i = 0; i < otherMatches.Count; i++)
        {
            var otherMatch = otherMatches[i];
            for (int j = 0; j < squareMatches.Count; j++)
            {
                var squareMatch = squareMatches[j];
                bool breakIfRemoved = false;
                if (MatchesHasIntersections(squareMatch, otherMatch))
                {
                    switch (otherMatch.CombinationType)
                    {
                        case CandyCombinations.Match3:
                        case CandyCombinations.Match4Row:
                            squareMatches.RemoveAt(j);
                            j--;
                            break;
                        default:
                            otherMatches.RemoveAt(i);
                            i--;
                            breakIfRemoved = true;
                            break;
                    }
                }
                if (breakIfRemoved)
                    break;
            }
        }
    }
    

    /// <summary>
    /// Treats each cell (n, m) of the region as one corner of a 2x2 block reaching to (n+1, m+1),
    /// which may lie one cell beyond the region; cells outside the field fail CandyCanBeMached. A
    /// block that shares a cell with an earlier square is skipped, so in scan order the first of
    /// two overlapping squares wins.
    /// </summary>
    private static List<SquareMatchCombinationInfo> FindSquareMatches(ICandyField field, int fromX, int fromY, int w, int h)
    {
        var squareMatches = new List<SquareMatchCombinationInfo>();
        for (int n = fromX; n < fromX + w; n++)
        {
            for (int m = fromY; m < fromY + h; m++)
            {
                Index2D first = new Index2D(n, m);
                Index2D secound = new Index2D(n + 1, m);
                Index2D prestSecound = new Index2D(n, m + 1);
                Index2D lastCandy = new Index2D(n + 1, m + 1);
                if (CandiesCanBeMachedMany(field, first, secound, prestSecound, lastCandy))
                {
                    // The as-cast is not null here, because CandiesCanBeMachedMany already
                    // required the first cell to hold a BaseColoredCandy.
                    SquareMatchCombinationInfo combination = new SquareMatchCombinationInfo((field.Candies.GetItem(first) as BaseColoredCandy).Color, first, secound, prestSecound, lastCandy);
                    bool hasIntersections = false;
                    foreach (var foundSquare in squareMatches)
                    {
                        if (MatchesHasIntersections(combination, foundSquare))
                            hasIntersections = true;
                         
                    }
                    if (!hasIntersections)
                        squareMatches.Add(combination);
                }
            }
        }
        return squareMatches;
    }
    

    /// <summary>
    /// Pairs each vertical run with at most one horizontal run sharing a cell. Both loops run
    /// backwards so RemoveAt never shifts an element not yet visited, and the break leaves the
    /// inner loop once vMatch has been removed.
    /// </summary>
    private static List<CrossMatchCombinationInfo> FindCrossMatches(List<LinearMatchCombinationInfo> verticalMatches, List<LinearMatchCombinationInfo> horisontalMatches)
    {
        var comba = new List<CrossMatchCombinationInfo>();
        for (int i = verticalMatches.Count - 1; i >= 0; i--)
        {
            LinearMatchCombinationInfo vMatch = verticalMatches[i];
            for (int j = horisontalMatches.Count - 1; j >= 0; j--)
            {
                LinearMatchCombinationInfo hMatch = horisontalMatches[j];
                if (vMatch.CombinationType != CandyCombinations.NotMatch && hMatch.CombinationType != CandyCombinations.NotMatch && hMatch.MatchIndexes.Any(index => vMatch.MatchIndexes.Contains(index)))
                {
                    verticalMatches.RemoveAt(i);
                    horisontalMatches.RemoveAt(j);
                    comba.Add(new CrossMatchCombinationInfo(vMatch, hMatch));
                    break;
                }
            }
        }
        return comba;
    }
    
    /// <summary>
    /// Walks each column keeping startY at the first cell of the current run and curY at the cell
    /// compared with it; a colour change or the column's end closes the run, which is kept if it
    /// reaches MinimumMatchLenght.
    /// </summary>
    private static List<LinearMatchCombinationInfo> FindVerticalMatches(ICandyField field, int fromX, int fromY, int w, int h)
    {
        var verticalMatches = new List<LinearMatchCombinationInfo>();
        var lastY = fromY+h-1;
        for (int x = fromX; x < fromX+w; x++)
        {
            int startY = fromY;
            var startCandyIndex = new Index2D(x, startY);;
            int curY = startY;
            do
            {
                bool lastCandy = curY == lastY;
                var curCandyIndex = new Index2D(x, curY);
                // An unmatchable cell cannot start a run, so start and current move past it
                // together.
                if (curY == startY && !CandyCanBeMached(field, startCandyIndex))
                {
                    if (lastCandy)
                        break;
                    startY ++;
                    curY++;
                    startCandyIndex = new Index2D(x, startY);
                    continue;
                }

                bool breakCombination = !CandiesCanBeMached(field, startCandyIndex, curCandyIndex);
                if (breakCombination || lastCandy)
                {
                    // A break excludes curY itself; reaching the column's end on a matching cell
                    // includes it. Example: colours R R R B from fromY = 0 break at curY = 3, so
                    // length = 3 - 0 + 0 = 3, covering cells 0 to 2.
                    var length = curY - startY + (breakCombination ? 0 : 1);
                    if (length >= MinimumMatchLenght)
                    {
                        var match = new LinearMatchCombinationInfo((field.Candies.GetItem(startCandyIndex) as BaseColoredCandy).Color, Disposition.Vertical);
                        for (int c = startY; c < startY + length; c++)
                        {
                            match.AddIndex(new Index2D(x, c));
                        }
                        verticalMatches.Add(match);
                    }
                    if (lastCandy)
                        break;
                    // The next run starts at the breaking cell when it can be matched, otherwise
                    // one past it, where the skip branch above handles it.
                    startY = curY + (CandyCanBeMached(field, curCandyIndex) ? 0 : 1);
                    startCandyIndex = new Index2D(x, startY);
                }
                curY++;
            } while (curY <= lastY);
        }
        return verticalMatches;
    }

    /// <summary>
    /// The same scan as FindVerticalMatches with rows and columns swapped.
    /// </summary>
    private static List<LinearMatchCombinationInfo> FindHorisontalMatches(ICandyField field, int fromX, int fromY, int w, int h)
    {
        var horisontalMatches = new List<LinearMatchCombinationInfo>();
        var lastX = fromX+w-1;
        for (int y = fromY; y < fromY+h; y++)
        {
            int startX = fromX;
            var startCandyIndex = new Index2D(startX, y);;
            int curX = startX;
            do
            {
                bool lastCandy = curX == lastX;
                var curCandyIndex = new Index2D(curX, y);
                if (curX == startX && !CandyCanBeMached(field, startCandyIndex))
                {
                    if (lastCandy)
                        break;
                    startX ++;
                    curX++;
                    startCandyIndex = new Index2D(startX, y);
                    continue;
                }

                bool breakCombination = !CandiesCanBeMached(field, startCandyIndex, curCandyIndex);
                if (breakCombination || lastCandy)
                {
                    var length = curX - startX + (breakCombination ? 0 : 1);
                    if (length >= MinimumMatchLenght)
                    {
                        var match = new LinearMatchCombinationInfo((field.Candies.GetItem(startCandyIndex) as BaseColoredCandy).Color, Disposition.Horisontal);
                        for (int c = startX; c < startX + length; c++)
                        {
                            match.AddIndex(new Index2D(c, y));
                        }
                        horisontalMatches.Add(match);
                    }
                    if (lastCandy)
                        break;
                    startX = curX + (CandyCanBeMached(field, curCandyIndex) ? 0 : 1);
                    startCandyIndex = new Index2D(startX, y);
                }
                curX++;
            } while (curX <= lastX);
        }
        return horisontalMatches;
    }

    /// <summary>
    /// A cell can join a match only if it lies in the field, holds a BaseColoredCandy, is not in
    /// ActivatedSpecialCandies and its cell is not CandyIsDisabled; Contains is checked first so
    /// GetItem is never reached for an index outside the field.
    /// </summary>
    private static bool CandyCanBeMached(ICandyField field,Index2D candyIndex)
    {
        if (!field.Candies.Contains(candyIndex))
            return false;
        var candy = field.Candies.GetItem(candyIndex);
        var cell = field.Cells.GetItem(candyIndex);
        return candy is BaseColoredCandy && !field.ActivatedSpecialCandies.Contains(candyIndex) && !cell.CandyIsDisabled;
    }
    
    private static bool CandiesCanBeMached(ICandyField field, Index2D candy1Index, Index2D candy2Index)
    {
        // The && short-circuits, so colours are read only after both cells passed CandyCanBeMached
        // and the as-casts cannot be null.
        return CandyCanBeMached(field, candy1Index) && CandyCanBeMached(field, candy2Index) && (field.Candies.GetItem(candy1Index) as BaseColoredCandy).Color == (field.Candies.GetItem(candy2Index) as BaseColoredCandy).Color;
    }

    /// <summary>
    /// Each index is compared with the previous one; colour equality carries along the chain, so
    /// true means every cell is matchable and all share one colour.
    /// </summary>
    private static bool CandiesCanBeMachedMany(ICandyField field, params Index2D[] candiesIndexes)
    {
        if (!CandyCanBeMached(field, candiesIndexes[0]))
            return false;
        for (int i = 1; i < candiesIndexes.Length; i++)
        {
            if (!CandiesCanBeMached(field, candiesIndexes[i], candiesIndexes[i - 1]))
                return false;
        }
        return true;
    }

    private static bool MatchesHasIntersections(ICombinationInfo combination1, ICombinationInfo combination2)
    {
        foreach (var index1 in combination1.MatchIndexes)
        {
            foreach (var index2 in combination2.MatchIndexes)
            {
                if (index1 == index2)
                    return true;
            }
        }
        return false;
    }

    private static void LogMatches(List<ICombinationInfo> matches)
    {
        // Returning early outside the Debug level skips building a ToString for each match.
        if (DebugUtils.DebugLevel != DebugLevel.Debug)
            return;
        foreach(var comba in matches)
        {
            DebugUtils.Log(comba.ToString(), DebugLevel.Debug);
        }
    }

}
