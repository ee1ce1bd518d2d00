/*
 * Reshuffles the board. After an optional popup and delay, the listed candies shrink away one by
 * one in random order. Once every removal tween has reported back, the candies are recreated at
 * the same indices in a new random order, with staggered appearances. The game timer stays paused
 * from the constructor until CloseWork, and the work is done when all recreated candies have
 * appeared.
 */
using System.Linq;
using UnityEngine;

public class MixingCandiesWork : BaseAddWork
{
    private MixingCandiesCommand _command;
    private int _mixedCandies;
    private int _totalAdded;
    private int _totalRemoved;
    private float _spawnDelay;
    /// <summary>
    /// Set once adding begins, so ProcessWork schedules the additions only a single time.
    /// </summary>
    private bool _addStarted;
    
    public MixingCandiesWork(ICandyFieldView fieldView, MixingCandiesCommand command) : base(fieldView, command)
    {
        _command = command;
        _mixedCandies = command.Candies.Count;
        
        EventsBus.Publish(new PauseGameTimerEvent(true));
        if (!_command.IsBoosterMixing)
        {
            WindowManager.Instance.ShowWidget<PopupMixing>();
            // A booster mix skips the popup and starts right away; otherwise mixing waits
            // StartMixingTimeout.
            TaskManager.Instance.AddTask(new GameFieldActionTask(StartMixing), FieldSettings.StartMixingTimeout);
        }
        else
        {
            StartMixing();
        }
        
    }

    private void StartMixing()
    {
        var candies = DataUtils.RandomizeList(_command.Candies.Keys.ToList());
        foreach (var index in candies)
        {
            TaskManager.Instance.AddTask(new GameFieldActionTask(() =>
            {
                RemoveCandyAtIndex(index);
            }), _spawnDelay);
            // Removal i starts i * RandomizeCandyDelay after this call. With three candies and a
            // step of 0.1, that is 0, 0.1 and 0.2 s.
            _spawnDelay += FieldSettings.RandomizeCandyDelay;
        }
        
        // Reset because ProcessWork reuses this field as the schedule offset for the add phase.
        _spawnDelay = 0;

        GameSoundsManager.PlayMixFieldEffect();
    }

    private void RemoveCandyAtIndex(Index2D index)
    {
        var candyView = _fieldView.CandyViews.GetItem(index);
        SetTween(candyView, candyView.transform.localScale, candyView.transform.localScale * 0.01f, view =>
        {
            _totalRemoved++;
            view.DestroyCandy(false);
        });
        
        // The slot is cleared now rather than when the tween ends, so the later add finds it
        // empty.
        _fieldView.CandyViews.SetItem(index, null);
    }

    private void AddCandyView(Index2D index, ICandy candy)
    {
        if (_fieldView.CandyViews.GetItem(index) != null)
        {
            // An occupied slot is only logged, and the new view still replaces it.
            Debug.LogError("Candy {" + index.x + "," + index.y + "} already exists!");
        }
        
        var view = ViewFactory.CreateCandyView(candy);
        InitView(index, view.transform);
        
        _fieldView.CandyViews.SetItem(index, view);

        view.Appear((ICandyView view1) =>
        {
            _totalAdded++;

            if (!_command.IsBoosterMixing && _totalAdded >= _mixedCandies)
            {
                WindowManager.Instance.HideWidget<PopupMixing>();
            }
        });
    }

    private void SetTween(ICandyView target, Vector3 start, Vector3 finish, System.Action<ICandyView> onFinised)
    {
        target.transform.localScale = start;
        GameTweenManager.Instance.MixingCandyTween(target, finish, onFinised);
    }

    public override void ProcessWork()
    {
        // Nothing is added until every removal tween has reported back, and the adds are scheduled
        // only once.
        if (_addStarted || _mixedCandies != _totalRemoved)
        {
            return;
        }

        if (_spawnDelay > 0)
        {
            _spawnDelay -= Time.deltaTime;
            return;
        }

        _addStarted = true;
        _spawnDelay = 0;

        var randomList = DataUtils.RandomizeList(_command.Candies.Keys.ToList());
        foreach (var index in randomList)
        {
            var candy = _command.Candies[index];
            TaskManager.Instance.AddTask(new GameFieldActionTask(() =>
            {
                AddCandyView(index, candy);
            }), _spawnDelay);
            _spawnDelay += FieldSettings.RandomizeCandyDelay;
        }
    }

    public override bool IsDone
    {
        get
        {
            // An empty candy list makes the work done immediately.
            return _totalAdded >= _mixedCandies;
        }
    }
    
    public override void CloseWork()
    {
        EventsBus.Publish(new PauseGameTimerEvent(false));
        base.CloseWork();
    }
}
