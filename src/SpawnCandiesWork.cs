/*
 * Merges removed candies into newly spawned special candies: the removed views fly to their spawn
 * cell and are destroyed, while new candy views appear at the spawn cells. Each phase counts
 * animations started in the constructor against those finished through callbacks, and ProcessWork
 * then waits out a short timeout before the work reports done.
 */
using DG.Tweening;
using UnityEngine;

public class SpawnCandiesWork : BaseFieldWork
{
    private int _countSpawned;
    private int _needToSpawn;

    //Aggregate process
    private int _countAggregated;
    private int _needToAggregate;

    private float _endWorkTimeout = FieldSettings.SpawnEndingSpecialCandiesTimeout;

    public SpawnCandiesWork(ICandyFieldView fieldView, SpawnCandiesCommand command) : base(fieldView, command)
    {
        // find candies for aggregation
        foreach (var spawnInfo in command.SpawnInfos)
        {
            AggregateCandies(spawnInfo);
        }

        _needToSpawn = command.SpawnInfos.Count;

        // Aggregation runs first because it nulls each removed slot in the grid, so a spawn index
        // that also appears among the removed indexes is already empty when AddCandyView checks
        // it.
        foreach (var spawn in command.SpawnInfos)
        {
            AddCandyView(fieldView, spawn.CandyIndex, spawn.Candy);
        }

        GameSoundsManager.PlaySpecailCandyCollectedEffect();
    }

    private void AggregateCandies(SpawnSpecialCandyInfo spawnInfo)
    {
        // Every removed candy of this spawn info flies to this same point.
        Vector3 targetPos = new Vector3(0, 0, 0.1f) + (Vector3)GameFieldHelper.IndexToWorld(spawnInfo.CandyIndex, _fieldView.FieldDimensions, 0f, 0f);

        foreach (var index in spawnInfo.RemoveIndexes)
        {
            var candyView = _fieldView.CandyViews.GetItem(index);

            if (candyView != null)
            {
                if (spawnInfo.ScoresForRemovedCandy.ContainsKey(index))
                {
                    PlayScoreEffect(index, spawnInfo.ScoresForRemovedCandy[index], (candyView is BaseColoredCandyView) ? (candyView as BaseColoredCandyView).Color : (CandyColors?)null);
                }

                candyView.ShowGlow(GlowMode.Show);

                GameTweenManager.Instance.SpawnCandyTween(candyView, targetPos, OnAggregateTweenFinished);
                UpdateRemoveTargets(candyView);

                // The view leaves the grid now, before its tween ends, and is destroyed later in
                // OnAggregateTweenFinished.
                _fieldView.CandyViews.SetItem(index, null);
                _needToAggregate++;
            }
        }
    }

    private void AddCandyView(ICandyFieldView fieldView, Index2D index, ICandy candy)
    {
        if (fieldView.CandyViews.GetItem(index) != null)
        {
            Debug.LogError("Candy {" + index.x + "," + index.y + "} already exists!");
        }

        BaseCandyView candyView = ViewFactory.CreateCandyView(candy);
        InitView(fieldView, index, candyView.transform);
        candyView.Appear(OnCandyAppeared);

        fieldView.CandyViews.SetItem(index, candyView);
    }

    private void InitView(ICandyFieldView fieldView, Index2D index, Transform transform)
    {
        transform.parent = fieldView.transform;
        transform.localPosition = GameFieldHelper.IndexToWorld(index, fieldView.FieldDimensions, 0f, 0f);
    }

    private void OnAggregateTweenFinished(ICandyView item)
    {
        item.DestroyCandy(false);
        _countAggregated++;

        // The effect plays once, when the last aggregated candy arrives, at that candy's position.
        if(_countAggregated == _needToAggregate)
        {
            EffectsManager.PlayEffect("Match4+Effect", item.transform.position, null);
        }
    }

    private void OnCandyAppeared(ICandyView item)
    {
        _countSpawned++;
    }

    public override void ProcessWork()
    {
        base.ProcessWork();

        // The timeout only starts counting down after every spawn and aggregation has finished;
        // for example, a 0.3 s timeout at 0.1 s frames needs three more calls.
        if(_countSpawned >= _needToSpawn && _countAggregated >= _needToAggregate)
        {
            _endWorkTimeout -= Time.deltaTime;
        }
    }

    public override bool IsDone { get { return _countSpawned >= _needToSpawn && _countAggregated >= _needToAggregate && _endWorkTimeout <= 0f; } }
}
