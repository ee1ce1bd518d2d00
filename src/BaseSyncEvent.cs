/*
 * Base for events that, once constructed, serialize their id and key/value parameters into one
 * text record and queue it with the game database as unsynced.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public abstract class BaseSyncEvent: IEvent
{
	public abstract string EventId { get; }

	protected BaseSyncEvent(params KeyValuePair<string, string>[] eventParams)
	{
		 // The base constructor reads the abstract EventId, so a subclass getter runs before the
		 // subclass constructor body and must not depend on fields set there.
		 GameDbController.Instance.PushUnsyncedEvent(Serialize(eventParams));
	}

	private string Serialize (KeyValuePair<string, string>[] eventParams)
	{
		// Example: id money_changed with a delta of 5 gives { event_id:'money_changed' delta:'5'
		// }.
		var sb = new StringBuilder ("{ event_id:'");

		sb.Append (EventId);
		sb.Append ("' ");

		foreach (var param in eventParams) {
			sb.AppendFormat ("{0}:'{1}' ", param.Key, param.Value);
		}
		sb.Append ("}");
		return sb.ToString ();
	}
}
