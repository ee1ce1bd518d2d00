/*
 * Synced event for a change in one booster's count; the base constructor queues a record holding
 * the booster name and the signed delta.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoostersCountChangedEvent : BaseSyncEvent
{
	public enum Boosters
	{
		bonus_twist,
		bonus_bear,
		bonus_jocker,
		bonus_time,
		bonus_moves,
		mixer,
		manipulator,
		randomizer,
		moves,
		time,
	}
	public Boosters BoosterType;
	public int DeltaEmount;
	
	/// <summary>
	/// The enum member name is the recorded booster value, so renaming a member changes the text;
	/// bonus_time with -1 gives booster:'bonus_time' delta:'-1'.
	/// </summary>
	public BoostersCountChangedEvent (Boosters booster, int deltaEmount) : base(new KeyValuePair<string, string>("booster",booster.ToString()),
                                                                                    new KeyValuePair<string, string>("delta",deltaEmount.ToString()))
	{
		BoosterType = booster;
		DeltaEmount = deltaEmount;
	}

	public override string EventId {
		get {return "boosters_count_changed" ;}
	}
}
