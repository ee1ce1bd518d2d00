/*
 * Runs delegates handed in from any thread on Unity's main thread: AddAction appends them under a
 * lock and Update drains the list once per frame. A single instance is created on first use of
 * Instance and survives scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionQueue : MonoBehaviour
{
    private static ActionQueue _instance;
    private readonly List<Action> _actionsQueue = new List<Action>();

    public static ActionQueue Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            GameObject go = new GameObject("ActionQueue");
            _instance = go.AddComponent<ActionQueue>();
            return _instance;
        }
    }

    public void AddAction(Action action)
    {
        // The lock lets background download threads add actions while Update copies and clears the
        // list.
        lock (_actionsQueue)
        {
            _actionsQueue.Add(action);
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    private void Update()
    {
        // The batch is taken under the lock and run after it is released, so actions added while
        // it runs wait for the next Update.
        Action[] batch;
        lock (_actionsQueue)
        {
            batch = _actionsQueue.ToArray();
            _actionsQueue.Clear();
        }
        foreach (var action in batch)
        {
            action();
        }
    }

    /// <summary>
    /// Unlike Instance, this looks up any existing ActionQueue in the scene, and it does not store
    /// what it finds or creates in _instance.
    /// </summary>
    public static ActionQueue GetInstance()
    {
        UnityEngine.Object[] objs = UnityEngine.Object.FindObjectsOfType(typeof (ActionQueue));
        if (objs.Length > 0)
            return objs[0] as ActionQueue;

        var go = new GameObject("ActionQueue");
        return go.AddComponent<ActionQueue>();
    }
}
