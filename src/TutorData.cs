/*
 * Holds tutorial configuration: disabled booster ids and steps that name candy and mask cells.
 * GetMasksGroups merges a step's two cell lists, splits them into groups joined by side-by-side
 * adjacency, and returns each group's bounding rectangle.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorData
{
    public List<int> BoostersDisabled; 
    public List<TutorStep> Steps;
}

public class TutorStep
{
    public string TextKey;
    public Vector2 Position;
    public int RandomSeed;
    public int BoosterToPress = -1;
    public List<Index2D> Candies;
    public List<Index2D> Masks;

    /// <summary>
    /// Builds new lists, so changing the clone's Candies or Masks leaves this step's lists alone.
    /// Both lists must be non-null, because AddRange throws on null.
    /// </summary>
    public TutorStep Clone()
    {
        var clone = new TutorStep
        {
            TextKey = TextKey,
            Position = Position,
            Candies = new List<Index2D>(),
            Masks = new List<Index2D>(),
            RandomSeed = RandomSeed,
            BoosterToPress = BoosterToPress,
        };

        clone.Candies.AddRange(Candies);

        clone.Masks.AddRange(Masks);

        return clone;
    }

    public List<MaskDimensionsInfo> GetMasksGroups()
    {
        var indexes = new List<Index2D>();
        indexes.AddRange(Candies);
        indexes.AddRange(Masks);
        var result = new List<List<Index2D>>();
        // Each pass removes at least one cell, so the loop ends, and no cells at all gives an
        // empty result.
        while(indexes.Count > 0)
        {
            result.Add(GetIndexesGroup(indexes));
        }

        var ret = new List<MaskDimensionsInfo>();
        foreach (var group in result)
        {
            ret.Add(GetMaskDimensionsFromTargetPoints(group));
        }
        return ret;
    }

    // calculate minimum and maximum x and y points in targets
    private MaskDimensionsInfo GetMaskDimensionsFromTargetPoints(List<Index2D> targetCells)
    {
        // Needs a non-empty list, which every group is. Example: (2,5), (3,5) and (3,6) give x1=2,
        // y1=5, x2=3, y2=6, with the bounds inclusive.
        MaskDimensionsInfo info = new MaskDimensionsInfo(targetCells[0].x, targetCells[0].y, targetCells[0].x, targetCells[0].y);
        for (int i = 1; i < targetCells.Count; i++)
        {
            Index2D cell = targetCells[i];

            if (cell.x < info.x1) info.x1 = cell.x;
            if (cell.y < info.y1) info.y1 = cell.y;

            if (cell.x > info.x2) info.x2 = cell.x;
            if (cell.y > info.y2) info.y2 = cell.y;
        }
        return info;
    }

    private List<Index2D> GetIndexesGroup(List<Index2D> allAvailableCells)
    {
        var resultCells = new List<Index2D>();  //the resulting group connected cells
        resultCells.Add(allAvailableCells[0]);
        allAvailableCells.RemoveAt(0);
        // resultCells grows while it is walked, so each added cell is also searched for
        // neighbours, giving a breadth-first flood fill.
        for (int i = 0; i < resultCells.Count; i++)
        {
            Index2D currentTargetCell = resultCells[i];
            int j = 0;
            while (j < allAvailableCells.Count)
            {
                Index2D availableCell = allAvailableCells[j];
                int dx = Mathf.Abs(currentTargetCell.x - availableCell.x);
                int dy = Mathf.Abs(currentTargetCell.y - availableCell.y);
                // Only orthogonal neighbours pass: (1,0) and (0,1) do, while diagonal (1,1) and
                // identical (0,0) do not, so a duplicate cell may form its own group.
                if ((dx <= 1 && dy <= 1) && (dx != dy))
                {
                    resultCells.Add(allAvailableCells[j]);
                    // There is no increment after RemoveAt, because the next candidate has shifted
                    // into position j.
                    allAvailableCells.RemoveAt(j);
                }
                else
                {
                    j++;
                }
            }
        }
        return resultCells;
    }
}

public class MaskDimensionsInfo
{
    public int x1;
    public int y1;
    public int x2;
    public int y2;

    public MaskDimensionsInfo(int x1, int y1, int x2, int y2)
    {
        this.x1 = x1;
        this.y1 = y1;
        this.x2 = x2;
        this.y2 = y2;
    }
}
