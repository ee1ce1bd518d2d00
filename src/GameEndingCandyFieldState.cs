/*
 * Drives the end of a level. A lost game goes straight to the ended state. Otherwise every enabled
 * special candy is activated and the activation state runs, returning here until none remain.
 * After that, once per level as guarded by WinTwistsCreated, left moves or remaining time are
 * turned into bonus twist candies that are activated as well, and the next pass ends the game.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class GameEndingCandyFieldState : BaseCandyFieldState
{
    public GameEndingCandyFieldState(ICandyField field, ILevelProvider levelProvider)
        : base(field, levelProvider)
    { }

    public override ICandyFieldState ProcessState()
    {
        if (_levelProvider.LevelStats.GameStatus == GameState.Loose)
        {
            return new GameEndedCandyFieldState(_field, _levelProvider);
        }

        if (ActivateAllSpecialCandiesOnField())
        {
            return new SpecialCandiesActivationState(_field, _levelProvider);
        }

        if (!_levelProvider.LevelStats.WinTwistsCreated)
        {
            // Timed levels give one twist per BonusWinTwistForSeconds of remaining time, rounded
            // up; other levels give one twist per left move.
            int twistsCount = AppModel.LevelModel.Metadata.IsTimeLimitedLevel ? Mathf.CeilToInt(AppModel.LevelModel.ControllerTimeLeft / FieldSettings.BonusWinTwistForSeconds) : _levelProvider.LevelStats.LeftMoves;
            _levelProvider.LevelStats.WinTwistsCount = twistsCount;
            _levelProvider.LevelStats.WinTwistsCreated = true;
            CreateActivatedTwistsOnField(twistsCount);

            return new SpecialCandiesActivationState(_field, _levelProvider);
        }
        else
        {
            return new GameEndedCandyFieldState(_field, _levelProvider);
        }
    }

    private void CreateActivatedTwistsOnField(int count)
    {
        // Snapshot taken before the bonus callbacks below raise CandyMoves.
        _levelProvider.LevelStats.FinishCandyMoves = _levelProvider.LevelStats.CandyMoves;

        List<Index2D> candyIndexes = new List<Index2D>();
        for (int x = 0; x < FieldSettings.Width; x++)
        {
            for (int y = 0; y < FieldSettings.Height; y++)
            {
                ICandy candy = _field.Candies[x, y];
                // Only ordinary candies on cells whose candy is not disabled can become twists.
                if (candy != null && candy is OrdynaryCandy && !_field.Cells[x, y].CandyIsDisabled)
                {
                    Index2D index = new Index2D(x, y);
                    candyIndexes.Add(index);
                }
            }
        }

        // When there are fewer eligible candies than twists, all of them are used, so 5 twists
        // over 3 ordinary candies yields 3.
        IEnumerable<Index2D> moveIndexes = count < candyIndexes.Count ? DataUtils.GetRandomSubList(candyIndexes, count) : (IEnumerable<Index2D>)candyIndexes;
        var changeCommand = new ChangeCandiesCommand(GameplaySettingsProvider.Instnace.ScoresValues.EndGameBonusTwist);
        
        foreach (Index2D index in moveIndexes)
        {
            var result = new TwistCandy(CandyColorHelper.GetRandomColor(), UnityEngine.Random.value <= 0.5 ? Disposition.Vertical : Disposition.Horisontal) { IsBonus = true };
            _field.Candies[index] = result;
            changeCommand.Append(index, result);
            _field.ActivateCandyAtIndex(index, false);
            _levelProvider.ActionsHub.OnBonusTwistCreated();
        }

        if (AppModel.LevelModel.Metadata.IsTimeLimitedLevel)
        {
            // For each changed candy the shown time drops by one bonus step, never going below
            // zero.
            changeCommand.OnCandyChanged += (Index2D index) =>
            {
                AppModel.LevelModel.ViewTimeLeft = Mathf.Max(0, AppModel.LevelModel.ViewTimeLeft - FieldSettings.BonusWinTwistForSeconds);
            };
        }
        else
        {
            // For each changed candy CandyMoves grows by one and TotalMoves minus the new
            // CandyMoves is published, e.g. 20 total with 17 already used becomes 18 and publishes
            // 2.
            changeCommand.OnCandyChanged += (Index2D index) =>
            {
                int totalMoves = _levelProvider.LevelStats.TotalMoves;
                EventsBus.Publish(new PlayerMovesCountChangedEvent(totalMoves - ++_levelProvider.LevelStats.CandyMoves));
            };
        }

        CommandsQueue.Instance.Push(changeCommand);
        CommandsQueue.Instance.Push(new ActivateSpecialCandiesCommand(System.Linq.Enumerable.ToList(moveIndexes)));
    }

    /// <summary>
    /// Activates every enabled special candy in the model and queues one activation command for
    /// them. Returning whether any was found lets ProcessState keep cycling through activation
    /// until the field has none left.
    /// </summary>
    private bool ActivateAllSpecialCandiesOnField()
    {
        List<Index2D> candyIndexes = new List<Index2D>();
        for (int x = 0; x < FieldSettings.Width; x++)
        {
            for (int y = 0; y < FieldSettings.Height; y++)
            {
                if (_field.Candies[x, y] is ISpecialCandy && !_field.Cells[x, y].CandyIsDisabled)
                {
                    Index2D index = new Index2D(x, y);
                    candyIndexes.Add(index);
                    _field.ActivateCandyAtIndex(index, false);
                }
            }
        }
        if (candyIndexes.Count > 0)
        {
            CommandsQueue.Instance.Push(new ActivateSpecialCandiesCommand(candyIndexes));
        }
        return candyIndexes.Count > 0;
    }
}
