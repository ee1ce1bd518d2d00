/*
 * Sends bee effects from one cell to a list of target cells. Each bee clears its target when it
 * strikes, and the work counts as finished once every spawned bee has finished its flight.
 * SpawnBee raises the spawned count right away, and the effect's completion callback raises the
 * done count, so IsDone compares the two. The bee's colour comes from the bee candy at the spawn
 * cell, or else a random colour is picked for each bee.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseBeeRemoveCandiesSubWork : BaseGroupedRemoveCandiesSubWork
{
    /// <summary>
    /// Incremented when the effect is requested, before the animation exists, so IsDone cannot
    /// report true while a bee is still pending.
    /// </summary>
    protected int _spawnedBeesCount;
    protected int _doneBeesCount;

    public BaseBeeRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command)
    {
    }

    protected void SpawnBees(Index2D spawnIndex, List<Index2D> targetIndexes)
    {
        Vector2 spawnPos = GameFieldHelper.IndexToWorld(spawnIndex, _fieldView.FieldDimensions, 0, 0);

        BeeCandyView beeCandy = _fieldView.CandyViews.GetItem(spawnIndex) as BeeCandyView;
        // A null colour means no bee candy sits at the spawn cell, and the overload below then
        // picks a new random colour for every bee.
        CandyColors? beeColor = beeCandy != null ? beeCandy.Color : (CandyColors?)null;

        SpawnBees(spawnPos, targetIndexes, beeColor);

        // If the spawn cell is also a target, its cells are left for that bee's strike to remove.
        RemoveCandyIfExists(spawnIndex);
        if(!targetIndexes.Contains(spawnIndex))
            RemoveCellsAtIndex(spawnIndex);
    }

    protected void SpawnBees(Vector2 spawnPos, List<Index2D> targetIndexes, CandyColors? beeColor = null)
    {
        foreach (var targetIndex in targetIndexes)
        {
            // The colour is picked inside the loop, so with no bee colour three targets can get
            // three different colours.
            var color = beeColor ?? CandyColorHelper.GetRandomColor();
            SpawnBee(spawnPos, color, targetIndex);
        }
    }

    protected void SpawnBee(Vector2 spawnPosV2, CandyColors beeColor, Index2D targetIndex)
    {
        ++_spawnedBeesCount;

        // A z of -2 places the bee in front of the field.
        Vector3 spawnPos = new Vector3(spawnPosV2.x, spawnPosV2.y, -2f);
        Vector2 targetPos = GameFieldHelper.IndexToWorld(targetIndex, _fieldView.FieldDimensions, 0, 0);

        EffectsManager.PlayEffect("BeeAtackEffect", spawnPos, (effect) =>
        {
            effect.transform.position = spawnPos;
            effect.GetComponent<BeeAtackEffect>().RunAnimation(beeColor, targetPos, OnBeeAttackComplete, () => OnBeeAttack(targetIndex));
        });
    }
    

    protected virtual void OnBeeAttack(Index2D targetIndex)
    {
        // When the target holds no candy, only a Match3Effect is played one unit nearer the camera
        // on z, and the cell itself is kept.
        if (!RemoveCandyWithCellsIfExists(targetIndex, "Match3Effect"))
        {
            ICellView cell = _fieldView.CellViews.GetItem(targetIndex);
            if (cell != null)
            {
                EffectsManager.PlayEffect("Match3Effect", cell.transform.position - new Vector3(0,0,1));
            }
        }
    }


    protected virtual void OnBeeAttackComplete()
    {
        ++_doneBeesCount;
    }

    public override bool IsDone
    {
        // With zero bees spawned this is true at once.
        get { return _doneBeesCount >= _spawnedBeesCount; }
    }
}
