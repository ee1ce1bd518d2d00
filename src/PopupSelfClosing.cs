/*
 * Hides itself about one second after opening, counting down unscaled frame time from the
 * manager's update event and then unsubscribing.
 */
using UnityEngine;

public class PopupSelfClosing : BasePopup
{
	private const float Delay = 1f;
	private float _time;

	protected override void Open ()
	{
		_time = Delay;
		Manager.OnUpdateEvent += OnUpdate;
	}

	private void OnUpdate ()
	{
        _time -= Time.unscaledDeltaTime;
		if (_time > 0)
			return;

		Manager.OnUpdateEvent -= OnUpdate;
		Manager.HideWidget (GetType ());
	}
}
