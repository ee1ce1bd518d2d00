/*
 * Sends bees to the targets in AdditionalData. Each attack plays a cross-blow effect and, after a
 * wait, removes all of the command's candies and cells and starts an explosion sized by
 * AdditionalData2. The explosion's end time then gates IsDone.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeeSquareRemoveCandiesSubWork : BaseBeeRemoveCandiesSubWork {

    /// <summary>
    /// Starts far in the future so IsDone stays false until an explosion has been scheduled.
    /// </summary>
    private float _endExplosionTime = int.MaxValue;

    public BeeSquareRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command) {
        
        DestroyItemsCommand.RemoveSource source = command.Source;

        List<Index2D> targets = (List<Index2D>)source.AdditionalData;

        SpawnBees(source.SourceIndex, targets);
    }

    protected override void OnBeeAttack(Index2D targetIndex) {
        new PlayEffectWork(_fieldView, new PlayEffectCommand(PlayEffectCommand.Effects.CrossBlow, targetIndex, 
            FieldSettings.BeeAttackExplosionEffectStartTimeout));
        TaskManager.Instance.AddTask(new RunActionTask(() => {
            
            // Runs for each bee attack, so with several bees the whole command is handed to
            // removal again and the last run sets the end time.
            RemoveAllCandiesAndCells(Command);
            var options = (int)Command.Source.AdditionalData2;
            _endExplosionTime = PlayExplosionAnimation(targetIndex, options);
        }), FieldSettings.BeeAttackExplosionWaveStartTimeout);
    }

    protected override void OnBeeAttackComplete() {
        _doneBeesCount++;
    }

    public override bool IsDone {
        get {
            return base.IsDone && Time.time >= _endExplosionTime;
        }
    }
}
