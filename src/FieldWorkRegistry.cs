/*
 * Maps each command type to the work type that performs it on the field view, and builds that work
 * by reflection. Lookup uses the command's exact runtime type, so each command type yields one
 * work type. For example, a RemoveCandyBoosterCommand becomes an ApplyCutterBoosterWork, and a
 * ChangeCandyBoosterCommand becomes an ApplyCatHandChangerBoosterWork.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FieldWorkRegistry
{
    /// <summary>
    /// Each listed work type needs a public constructor whose parameters accept the field view and
    /// the command's runtime type, because CreateWorkForCommand searches for that signature.
    /// </summary>
    private static readonly Dictionary<Type, Type> CommandToWorkRegistry = new Dictionary<Type, Type>
    {
        { typeof(AddCellsCommand), typeof(AddCellsWork) },
        { typeof(AddCandiesCommand), typeof(AddCandiesWork) },
        { typeof(DestroyItemsCommand), typeof(DestroyItemsWork) },
        { typeof(SpawnCandiesCommand), typeof(SpawnCandiesWork) },
        { typeof(MoveItemsCommand), typeof(MoveCandiesWork) },
        { typeof(SwitchCandiesCommand), typeof(SwitchCandiesWork) },
        { typeof(ParallelCommand), typeof(ParallelWork) },
        { typeof(SerialCommand), typeof(SerialWork) },
        { typeof(ActivateSpecialCandiesCommand), typeof(ActivateSpecialCandiesWork) },
        { typeof(MixingCandiesCommand), typeof(MixingCandiesWork) },
        { typeof(AggregateCandiesCommand), typeof(AggregateCandiesWork) },
        { typeof(ChangeCandiesCommand), typeof(ChangeCandiesWork) },
        { typeof(RemoveCellsCommand), typeof(RemoveCellsWork) },
        { typeof(EndGameCommand), typeof(EndGameWork) },
        { typeof(PlayEffectCommand), typeof(PlayEffectWork) },
        { typeof(AddScoreCommand), typeof(AddScoresWork) },
        { typeof(TeleportCandiesCommand), typeof(TeleportCandiesWork) },
        { typeof(MoveInCandiesCommand), typeof(MoveInCandiesWork) },
        { typeof(MoveOutCandiesCommand), typeof(MoveOutCandiesWork) },
        { typeof(HintStartCommand), typeof(HintStartWork) },
        { typeof(HintStopCommand), typeof(HintStopWork) },
        { typeof(ChangeCandyBoosterCommand), typeof(ApplyCatHandChangerBoosterWork) },
        { typeof(RemoveCandyBoosterCommand), typeof(ApplyCutterBoosterWork) },
        { typeof(StartNextTutorCommand), typeof(StartNextTutorWork) },
        { typeof(ChangeTimeCommand), typeof(ChangeTimeWork) },
        { typeof(MoveCandyCommand), typeof(MoveCandyWork) },
        { typeof(MoveInCandyCommand), typeof(MoveInCandyWork) },
        { typeof(MoveOutCandyCommand), typeof(MoveOutCandyWork) },
        { typeof(SpawnCellCommand), typeof(SpawnCellWork) },
        { typeof(MudSpawnCellCommand), typeof(MudSpawnCellWork) },
        { typeof(CannonSpawnCellCommand), typeof(CannonSpawnCellWork) },
        { typeof(UpdateBombTimerCommand), typeof(UpdateBombTimerWork) },
        { typeof(BlastBombCommand), typeof(BlastBombWork) },
        { typeof(ChangeCandyColorCommand), typeof(ChangeCandyColorWork) },
        { typeof(ClamberFinishedCommand), typeof(ClamberFinishedWork) },
        { typeof(SpawnFillerCellsCommand), typeof(SpawnFillerCellsWork) },
        { typeof(AddClambersTargetCommand), typeof(AddClambersTargetWork) },
        { typeof(MoveClamberUpCommand), typeof(MoveClamberUpWork) },

    };

    public static IFieldWork CreateWorkForCommand(ICommand command, ICandyFieldView fieldView)
    {
        // A command type missing from the table throws KeyNotFoundException here, before the try
        // block, so the exception reaches the caller instead of being logged.
        Type workType = CommandToWorkRegistry[command.GetType()];
        
        try
        {
            // If no matching constructor exists, GetConstructor returns null and the call throws.
            // That exception, and any exception raised inside the constructor, is caught below,
            // logged, and turned into a null work.
            return workType.GetConstructor(new Type[] { typeof(ICandyFieldView), command.GetType() })
                .Invoke(new object[] { fieldView, command }) as IFieldWork;
        }
        catch (Exception e)
        {
            Debug.LogError("Can't create work for command " + command.GetType().Name + ": " + e);
            return null;
        }
    }
}
