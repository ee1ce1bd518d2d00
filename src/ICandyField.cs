/*
 * Contract of the candy field model: matrices of candies and cells, special-candy activation, a
 * queue of special spawns, spawn-point and portal lookups, and lookup of cells by runtime type.
 */
using System.Collections.Generic;

public interface ICandyField
{
    Matrix2D<ICandy> Candies { get; }
    Matrix2D<ICell> Cells { get; }
    bool ActivateCandyAtIndex(Index2D index, bool isUserAction = false);
    HashSet<Index2D> ActivatedSpecialCandies { get; }
    List<SpawnSpecialCandyInfo> SpawnCandyQueue { get; }
    List<Index2D> GetAwailableSpawnPointIndexes();
    int CurrentProcessingStateIndex { get; set; }
    List<Index2D> SpawnPointsInRow(int row);
    List<Index2D> PortalEnters();
    List<Index2D> AllCellsByType(System.Type cellType, bool cash = false);
}
