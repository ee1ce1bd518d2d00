/*
 * Plays tween lists from the UIToggle on the same object. On each change, the Activate tweens play
 * forward when the toggle is on and in reverse when it is off, while the Deactivate tweens play
 * the opposite way. Nothing plays while this component is disabled, and null entries are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIToggledTween : MonoBehaviour
{
	public List<UITweener> Activate;

	public List<UITweener> Deactivate;

	private void Awake()
	{
		EventDelegate.Add(GetComponent<UIToggle>().onChange, Toggle);
	}

	public void Toggle()
	{
		bool value = UIToggle.current.value;
		if (!enabled)
		{
			return;
		}
		foreach (UITweener item in Activate)
		{
			Set(item, value);
		}
		foreach (UITweener item2 in Deactivate)
		{
			Set(item2, !value);
		}
	}

	private void Set(UITweener tween, bool state)
	{
		if (tween != null)
		{
			tween.Play(state);
		}
	}
}
