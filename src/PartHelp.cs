/*
 * Labels a help entry with its object name; clicks do nothing.
 */
using UnityEngine;

public class PartHelp : AdvancedBehaviour
{
	[SerializeField] private UILabel _label;

	private void Start()
	{
		_label.text = name;
	}

	private void OnClick()
	{
	}
}
