/// <summary>
/// Applies the hive booster in one pass: BeeCandyMatcher picks what to hit, candies are scored at
/// multiplier 1.0 and removed, cells are removed and scored, fillers are spawned and commands are
/// queued. The next state comes back through the ref parameter: special-candy activation when any
/// special candies were hit, otherwise filling.
/// </summary>
public class HiveBooster
{
    public static void Apply(ICandyField field, BaseCandyFieldState fieldState, ILevelProvider levelProvider, ref ICandyFieldState nextState)
    {
        var matchInfo = new BeeCandyMatcher().ApplyHiveBooster(field, levelProvider);
        // Candy scores are computed here, before RemoveCandy runs on those indexes.
        var candyScores = fieldState.GetScoresForRemovedCandies(matchInfo.DestroyItemsCommand.CandyIndexes, 1.0f, false);
        matchInfo.DestroyItemsCommand.AppendScoresForCandies(candyScores);

        matchInfo.DestroyItemsCommand.CandyIndexes.ForEach(fieldState.RemoveCandy);

        var removedCellsWithIndexes = fieldState.RemoveCellsInIndexes(matchInfo.CellsToProcess);
        matchInfo.DestroyItemsCommand.AppendCells(removedCellsWithIndexes);
        var scores = fieldState.GetScoresForRemovedCells(removedCellsWithIndexes);
        matchInfo.DestroyItemsCommand.AppendScoresForCells(scores);

        // A null or empty filler list skips spawning.
        if (matchInfo.CellsToSpawnFillers != null && matchInfo.CellsToSpawnFillers.Count > 0)
            fieldState.PushSpawnFillersCommandAndAddScores(fieldState.SpawnFillers(matchInfo.CellsToSpawnFillers));

        // The destroy command is queued after any filler command, and the additional command is
        // queued last.
        CommandsQueue.Instance.Push(matchInfo.DestroyItemsCommand);

        if (matchInfo.SpecialCandies.Count > 0)
        {
            foreach (var index in matchInfo.SpecialCandies)
                field.ActivateCandyAtIndex(index, false);

            CommandsQueue.Instance.Push(new ActivateSpecialCandiesCommand(matchInfo.SpecialCandies));
            nextState = new SpecialCandiesActivationState(field, levelProvider);
        }
        else nextState = new FillingCandiesState(field, levelProvider);

        if (matchInfo.AdditionalCommand != null)
            CommandsQueue.Instance.Push(matchInfo.AdditionalCommand);
    }
}
