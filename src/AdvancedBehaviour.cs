/*
 * Runs queued actions once their conditions hold, and fires a one-time level-loaded hook, both
 * from Unity's LateUpdate. AddLoadAction queues an action with its condition. Each LateUpdate,
 * ProcessLoadActions runs and removes every entry whose condition returns true, and keeps the rest
 * for later frames. After that, once LevelLoadedCondition returns true and no level is loading,
 * OnLevelLoaded is called a single time per component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AdvancedBehaviour : MonoBehaviour
{
    public void AddLoadAction(Action action, LoadCondition condition)
    {
        if (_loadActions == null)
        {
            _loadActions = new List<LoadLevelAction>();
        }
        _loadActions.Add(new LoadLevelAction(action, condition));
    }

    public void ClearLoadActions()
    {
        _loadActions = null;
    }

    public bool LevelIsLoaded
    {
        get { return _levelIsLoaded;  }
    }

    public virtual void OnLevelLoaded()
    {
    }

    public virtual bool LevelLoadedCondition()
    {
        return true;
    }

    private void ProcessLoadActions()
    {
        if (_loadActions == null)
        {
            return;
        }

        // count limits the pass to the entries that existed when it began, so actions queued by a
        // running action wait for the next LateUpdate. Example: with three entries where the first
        // is ready, it runs and is removed, count drops to 2 and i stays 0, so the old second
        // entry is checked next.
        var count = _loadActions.Count;
        var i = 0;
        while (i < Mathf.Min(count, _loadActions.Count))
        {
            if (_loadActions[i].Condition())
            {
                _loadActions[i].Action();
                _loadActions.RemoveAt(i);
                count--;
            }
            else
            {
                i++;
            }
        }

        // The empty list goes back to null, so later frames take the early return above.
        if (_loadActions.Count == 0)
        {
            ClearLoadActions();
        }
    }

    public void LateUpdate()
    {
        ProcessLoadActions();

        // _levelIsLoaded is never reset, so OnLevelLoaded fires once for the lifetime of the
        // component.
        if (_levelIsLoaded || !LevelLoadedCondition() || Application.isLoadingLevel)
        {
            return;
        }

        _levelIsLoaded = true;
        OnLevelLoaded();
    }

    public delegate bool LoadCondition();

    private class LoadLevelAction
    {
        public readonly Action Action;
        public readonly LoadCondition Condition;

        public LoadLevelAction(Action action, LoadCondition condition)
        {
            Action = action;
            Condition = condition;
        }
    }

    private bool _levelIsLoaded;
    private List<LoadLevelAction> _loadActions = null;
}
