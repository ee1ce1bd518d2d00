/*
 * Wraps an action as a task, adding nothing to RunActionTask except a distinct type.
 */
using UnityEngine;
using System;

public class GameFieldActionTask : RunActionTask
{
    public GameFieldActionTask(Action action) : base(action)
    {}
}
