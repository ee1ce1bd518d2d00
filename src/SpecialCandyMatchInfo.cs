/*
 * Carries a matcher's result back to its caller: an effect to play (which the joker leaves null),
 * a destroy command, and the indexes of the special candies and cells the match touched.
 */
using System.Collections.Generic;

public class SpecialCandyMatchInfo
{
    public readonly PlayEffectCommand EffectCommand;
    public readonly DestroyItemsCommand DestroyItemsCommand;
    public readonly List<Index2D> SpecialCandies;
    public readonly List<Index2D> CellsToProcess;
    public readonly ICommand AdditionalCommand;
    /// <summary>
    /// The fields are readonly, but the lists are held by reference; the last two default to null
    /// when omitted.
    /// </summary>
    public readonly List<KeyValuePair<Index2D, int>> CellsToSpawnFillers;


    public SpecialCandyMatchInfo(PlayEffectCommand effectCommand, DestroyItemsCommand destroyItemsCommand, List<Index2D> specialCandies, 
        List<Index2D> cellsToProcess, ICommand additionalCommand = null, List<KeyValuePair<Index2D, int>> cellsToSpawnFillers = null)
    {
        EffectCommand = effectCommand;
        DestroyItemsCommand = destroyItemsCommand;
        SpecialCandies = specialCandies;
        CellsToProcess = cellsToProcess;
        AdditionalCommand = additionalCommand;
        CellsToSpawnFillers = cellsToSpawnFillers;
    }
}
