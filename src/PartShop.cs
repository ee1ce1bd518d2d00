/*
 * Labels a shop entry with its object name and drops the label reference on destroy.
 */
using UnityEngine;

public class PartShop : AdvancedBehaviour
{
	[SerializeField] private UILabel _label;
	private void Start()
	{
		_label.text = name;
	}

	private void OnDestroy()
	{
		_label = null;
	}

	private void OnClick()
	{
	}
}
