/*
 * Event carrying a score amount, fixed at construction and read-only afterwards.
 */
using UnityEngine;

public class AddScoresEvent : IEvent
{
	public AddScoresEvent(int scores)
	{
		Scores = scores;
	}

	public int Scores { get; private set; }
}
