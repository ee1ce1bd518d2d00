/*
 * Sends bees from the source index to every command index plus the extra targets, leaving out the
 * source itself. When AdditionalData2 holds a TargetType, that goal is lowered by one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeeSingleRemoveCandiesSubWork : BaseBeeRemoveCandiesSubWork {

    public BeeSingleRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command) {
        DestroyItemsCommand.RemoveSource source = command.Source;

        List<Index2D> targets = (List<Index2D>)source.AdditionalData;
        List<Index2D> indexes = this.AllIndexesToProcess(source.SourceIndex, targets);

        SpawnBees(source.SourceIndex, indexes);

        if(source.AdditionalData2 != null) {
            EventsBus.Publish(new UpdateTargetsEvent((TargetType)source.AdditionalData2, -1));
        }
    }
}
