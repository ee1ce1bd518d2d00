/*
 * Shows one daily-reward day, named by its object name, and highlights it with its take button
 * only when it equals GameplaySettings.Daily.
 */
using UnityEngine;

public class PartDaily : AdvancedBehaviour
{
	[SerializeField] private UILabel _label;
	[SerializeField] private UILabel _take;

	private int _index;
	private UIToggle _toggle;
	private UIButton _button;

	private void Start()
	{
		_label.text = name;
		_index = int.Parse(name);
		_toggle = GetComponent<UIToggle>();
		_button = GetComponent<UIButton>();
		_toggle.enabled = false;
		// OnEnable runs before Start, while the toggle is still null, so it is run again here.
		OnEnable();
	}
	private void OnEnable()
	{
		if(_toggle == null)
			return;
		_toggle.value = _index == GameplaySettings.Daily;
		_take.enabled = _button.enabled = _index == GameplaySettings.Daily;
	}

	private void OnClick()
	{
	}
}
