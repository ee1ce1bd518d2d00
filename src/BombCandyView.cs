/*
 * Bomb candy whose countdown is written to every child text mesh. In its last three ticks it keeps
 * the level's shared ReadyToDetonateBombsCount: reaching 3 adds this bomb, the first such bomb
 * starts the looping fuse sound, and reaching 0 stops the fuse. The timer animations speed up as
 * the countdown falls. On destroy it stops those animations, returns to the pool, plays its own
 * effect and takes itself back out of the shared count.
 */
using UnityEngine;

public class BombCandyView : OrdynaryCandyView
{
    /// <summary>
    /// Last value given to SetTimer; DestroyCandy reads it to undo the count taken there.
    /// </summary>
    private int _countdown;
    private tk2dTextMesh []_timers;
    private Animation[] _timerAnimations;

    protected override void Awake()
    {
        base.Awake();

        _timers = GetComponentsInChildren<tk2dTextMesh>();
        // Parallel to _timers, so entry i is the Animation on the text mesh at entry i.
        _timerAnimations = new Animation[_timers.Length];
        for (var i = 0; i < _timers.Length; i++)
        {
            var timer = _timers[i];
            _timerAnimations[i] = timer.GetComponent<Animation>();            
        }
    }

    public void SetTimer(int timer)
    {
        _countdown = timer;
        foreach(var text in _timers)
        {
            text.text = timer.ToString();
            text.Commit();
        }

        // The count drives the fuse sound: setting it to -100 at zero means later decrements give
        // -101, -102 and so on, so the == 0 stop check no longer fires, and another bomb reaching
        // 3 gives -99, so the fuse is not restarted.
        if (timer <= 3)
        {
            if (_countdown == 3)
            {
                AppModel.LevelModel.ReadyToDetonateBombsCount++;
                // Only the first bomb to become ready starts the looped fuse; the rest share it.
                if (AppModel.LevelModel.ReadyToDetonateBombsCount == 1)
                {
                    GameSoundsManager.PlayBombFuseSound();
                }
            }
            else if (_countdown == 0)
            {
                AppModel.LevelModel.ReadyToDetonateBombsCount = -100;
                GameSoundsManager.StopBombFuseSound();
            }

            ProcessTimersAnimationPlay(timer);
        }
    }

    /// <summary>
    /// Plays every timer animation with a speed set by the tick: 0 or 1 gives 1.8, 2 gives 1.4, and
    /// 3 or any other value gives 1.
    /// </summary>
    private void ProcessTimersAnimationPlay(int timer)
    {
        foreach (var animation in _timerAnimations)
        {         
            animation.Play();
            if (timer == 0 || timer == 1)
            {
                animation[animation.clip.name].speed = 1.8f;
            }
            else
            if (timer == 2)
            {
                animation[animation.clip.name].speed = 1.4f;
            }
            else 
            {
                animation[animation.clip.name].speed = 1;
            }
        }
    }

    /// <summary>
    /// Returning false skips the default match effect; this view plays its own BombDestroy effect
    /// in DestroyCandy.
    /// </summary>
    public override bool UseDefaultMatchEffect
    {
        get { return false; }
    }

    public override void DestroyCandy(bool withEffects = true)
    {
        DestroyAggregatedCandy(withEffects);

        foreach (var animation in _timerAnimations)
        {
            animation.Stop();
        }

        // The pool path is built from the object's name, so that name must match the prefab under
        // Prefabs/Candy/Bomb.
        ObjectsPool.Instance.FreeObject(gameObject, "Prefabs/Candy/Bomb/" + gameObject.name);

        DestroyAdditionalView();

        if (withEffects)
        {
            // The effect sits 2 units toward negative z from the bomb.
            EffectsManager.PlayEffect("BombDestroy", transform.position - new Vector3(0,0,2f));
        }

        // Undoes the count taken in SetTimer for countdowns at or below 3; when the count falls to
        // exactly 0, the fuse sound stops.
        if (_countdown <= 3)
        {
            AppModel.LevelModel.ReadyToDetonateBombsCount--;
            if (AppModel.LevelModel.ReadyToDetonateBombsCount == 0)
            {
                GameSoundsManager.StopBombFuseSound();
            }
        }
    }
}
