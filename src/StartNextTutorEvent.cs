/*
 * Event with an optional flag that defaults to false and is fixed at construction.
 */
using UnityEngine;

public class StartNextTutorEvent : IEvent
{
	public StartNextTutorEvent(bool isActiveAction = false)
	{
		IsActiveAction = isActiveAction;
	}

	public bool IsActiveAction { get; private set; }
}
