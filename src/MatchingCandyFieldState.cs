/*
 * Resolves matches on the candy field. ProcessState takes the combinations passed to the
 * constructor or, when none were given, scans the field. ProcessMatches then changes the field at
 * once and gathers destroy, activation and recolour data into one parallel command pushed to the
 * commands queue. After matches, the state moves to special-candy activation if any special candy
 * was activated, and otherwise to filling. With no matches, it returns the end state chosen by
 * GetActualEndState. For each match, spawn queuing and colour reading happen before the matched
 * candies are removed, since both read those candies from the field.
 */
using System.Collections.Generic;
using System.Linq;

public class MatchingCandyFieldState : BaseCandyFieldState
{
    /// <summary>
    /// Null means matches must be found by scanning; a non-null list is used as is, so an empty one
    /// leads straight to the end state.
    /// </summary>
    private List<ICombinationInfo> _combinations;

    public MatchingCandyFieldState(ICandyField field, ILevelProvider levelProvider, List<ICombinationInfo> combinations = null) : base(field, levelProvider)
    {
        _combinations = combinations;
    }

    public override ICandyFieldState ProcessState()
    {
        List<ICombinationInfo> matches = _combinations ?? MatchesFinder.FindAllMatches(_field, 0, 0, 9, 9);

        if (matches.Count > 0)
        {
            ProcessMatches(matches);

            // Activation takes precedence over filling whenever a matched special candy was
            // activated.
            if (_field.ActivatedSpecialCandies.Count > 0)
            {
                return new SpecialCandiesActivationState(_field, _levelProvider);
            }

            return new FillingCandiesState(_field, _levelProvider);
        }

        return GetActualEndState();
    }

    private void ProcessMatches(List<ICombinationInfo> matches)
    {
        DestroyItemsCommand destroyCommand = new DestroyItemsCommand(null);
        ActivateSpecialCandiesCommand activateCommand = new ActivateSpecialCandiesCommand();
        ChangeCandiesCommand changeCommand = new ChangeCandiesCommand(0);
        List<Index2D> checkCellIndexes = new List<Index2D>();

        foreach (ICombinationInfo match in matches)
        {
            // This is read before removal. It is null when the first matched candy is not a
            // BaseColoredCandy, and a null colour skips recolouring.
            CandyColors? color = (_field.Candies.GetItem(match.MatchIndexes.First()) as BaseColoredCandy)?.Color;
            List<KeyValuePair<Index2D, int>> scoresForMatchCandies = GetScoresFromMatch(match);

            QueueSpecialCandySpawnIfNeed(match, scoresForMatchCandies);
            RemoveAndActivateCandiesInMatch(match, checkCellIndexes, activateCommand, destroyCommand);
            destroyCommand.AppendScoresForCandies(scoresForMatchCandies);

            if (_levelProvider.LevelStats.UncoloredCandiesCountAtScene > 0 && color.HasValue) //при матче обычных конфет перекрашиваем неокрашенные в цвет матча
            {
                List<KeyValuePair<Index2D, ICandy>> candiesToChange = UpgradeUncoloredCandiesArround(GetAroundIndexes(match.MatchIndexes, false), color.Value);
                changeCommand.Append(candiesToChange);
            }

            SpawnFillerCellsInMathedCells(match.MatchIndexes);
        }

        // Cells are checked only after every match has been handled, over the indexes collected
        // from all matches plus the ring around them.
        List<KeyValuePair<Index2D, ICell>> removedCells = RemoveCellsInIndexes(checkCellIndexes);
        HashSet<Index2D> cellsAroundIndexes = GetAroundIndexes(checkCellIndexes, false);

        removedCells.AddRange(RemoveCellsArround(cellsAroundIndexes));//Удаляем ячейки вокруг матчей
        destroyCommand.AppendCells(removedCells);

        List<KeyValuePair<Index2D, int>> removedCellsScores = GetScoresForRemovedCells(removedCells);
        destroyCommand.AppendScoresForCells(removedCellsScores);

        // Bows are searched next to matched cells only when at least one is on the scene. Their
        // scores are added, and they are removed from the field right away.
        if (_levelProvider.LevelStats.BowsCountAtScene > 0)//Удаляем бантики вокруг
        {
            List<Index2D> removedByBow = GetBowsArround(cellsAroundIndexes);
            List<KeyValuePair<Index2D, int>> bowScores = GetScoresForRemovedCandies(removedByBow, 1f, false);

            destroyCommand.AppendScoresForCandies(bowScores);
            destroyCommand.AppendCandies(removedByBow);

            removedByBow.ForEach(x => RemoveCandy(x));
        }

        // Destroy and activation are always combined; the recolour command joins only when some
        // candy changed colour.
        ParallelCommand resultCommand = new ParallelCommand(destroyCommand, activateCommand);

        if (changeCommand.CandiesToChange.Count > 0)
        {
            resultCommand.Append(changeCommand);
        }

        CommandsQueue.Instance.Push(resultCommand);
    }

    private void RemoveAndActivateCandiesInMatch(ICombinationInfo match, List<Index2D> checkCellIndexes, ActivateSpecialCandiesCommand activationCommand, DestroyItemsCommand removeCommand)
    {
        foreach (Index2D matchIndex in match.MatchIndexes)
        {
            checkCellIndexes.Add(matchIndex);

            ICandy candy = _field.Candies.GetItem(matchIndex);
            ICell cell = _field.Cells.GetItem(matchIndex);

            // Locked cells and empty indexes are skipped, but their indexes have already joined
            // checkCellIndexes, so cells around them are still checked.
            if (!cell.IsLockedForActions && candy != null)
            {
                // Special candies are activated in place rather than removed, and the activation
                // is recorded both on the field and in the command.
                if (candy is ISpecialCandy)
                {
                    _field.ActivateCandyAtIndex(matchIndex, false);
                    activationCommand.Append(matchIndex);
                }
                else
                {
                    // Plain movable candies of a match that spawns a special candy are gathered by
                    // the spawn step; a plain match of three has no spawn, so it destroys them.
                    if (match.CombinationType == CandyCombinations.Match3 || !candy.IsMovable)
                    {
                        removeCommand.AppendCandies(matchIndex);
                    }

                    RemoveCandy(matchIndex);
                }
            }
        }
    }

    private void QueueSpecialCandySpawnIfNeed(ICombinationInfo match, List<KeyValuePair<Index2D, int>> scoresForMatchCandies)
    {
        // A null result means the match earns no special candy, so nothing is queued and the
        // scores are left for the destroy command alone.
        ICandy newCandyFromMatch = CandyFactory.CreateCandyFromMatch(match);

        if (newCandyFromMatch != null)
        {
            // The new candy enters the level statistics now, before the spawn queue places it.
            _levelProvider.LevelStats.OnCandyCreated(newCandyFromMatch);

            Index2D specialIndex = CandyFactory.GetCenterPositionFromMatch(_field, match);
            List<Index2D> movableCandiesInMatch = new List<Index2D>();

            foreach (Index2D index in match.MatchIndexes)
            {
                ICandy candy = _field.Candies.GetItem(index);
                if (candy != null && !(candy is ISpecialCandy) && candy.IsMovable)
                {
                    movableCandiesInMatch.Add(index);
                }
            }

            if (_field.Candies.GetItem(specialIndex) is CrossCandy)
            {
                (_field.Candies.GetItem(specialIndex) as CrossCandy).ActivationIndex += 1;
            }

            // The gathered list keeps the spawn index itself and any index whose cell is not
            // locked for actions, so candies in locked cells are left out.
            _field.SpawnCandyQueue.Add(new SpawnSpecialCandyInfo(newCandyFromMatch, specialIndex, movableCandiesInMatch.FindAll(index => index == specialIndex || !_field.Cells.GetItem(index).IsLockedForActions), scoresForMatchCandies));
        }
    }
}
