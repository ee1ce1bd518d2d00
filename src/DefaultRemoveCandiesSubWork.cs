/*
 * Handles a plain match at construction: removes each listed candy with the Match3Effect, then
 * each listed cell, then plays the regular match sound. It overrides nothing else, so completion
 * rests on the base candy counters.
 */
using UnityEngine;

public class DefaultRemoveCandiesSubWork : BaseRemoveCandiesSubWork {

    public DefaultRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command) {
        RemoveCandies(command);
        RemoveCells(command);
        GameSoundsManager.PlayRegularMatchEffect();
    }

    private void RemoveCandies(DestroyItemsCommand command) {
        foreach (var candyIndex in command.CandyIndexes) {        
            RemoveCandyIfExists(candyIndex, "Match3Effect");
        }
    }

    private void RemoveCells(DestroyItemsCommand command) {
        foreach (var record in command.CellsToRemove) {
            RemoveCellIfExists(record.Key, record.Value);
        }
    }
}
