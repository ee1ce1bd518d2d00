/*
 * Event asking for a booster to be applied, optionally at one board cell, with success reported
 * through the callback.
 */
using System;

public class ApplyBoosterEvent : IEvent
{
	public Boosters Booster;
	public Action<bool> Callback;
    /// <summary>
    /// Null when no target cell is given.
    /// </summary>
    public Index2D? TargetIndex;
    public bool IsFreeFromAd;

    public ApplyBoosterEvent(Boosters booster, Action<bool> callback, Index2D? targetIndex = null, bool isFreeFromAd = false)
	{
		Booster = booster;
		Callback = callback;
        TargetIndex = targetIndex;
        IsFreeFromAd = isFreeFromAd;
	}
}
