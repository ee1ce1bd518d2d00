/*
 * Synced event for a change in player money; the base constructor queues a money_changed record
 * with the signed delta.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerMoneyChangedEvent : BaseSyncEvent
{
	public int DeltaMoney;

	public PlayerMoneyChangedEvent (int deltaMoney): base(new KeyValuePair<string, string>("delta",deltaMoney.ToString()))
	{
		DeltaMoney = deltaMoney;
	}

	public override string EventId {
		get { return "money_changed" ;}
	}
}
