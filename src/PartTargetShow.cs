/*
 * Shows one level target in a summary. SetupTargetInfo stores the target and the amount reached,
 * then Show sizes the icon and writes amount/required with a pass or fail check sprite. The next
 * Update repositions the parent grid once.
 */
using DG.Tweening;
using UnityEngine;

public class PartTargetShow : MonoBehaviour
{
	[SerializeField] private UISprite _icon;
	[SerializeField] private UIGrid _grid;
	[SerializeField] private UILabel _label;
	[SerializeField] private GameObject _check;
	public int Size = -1;
	private bool _isReposition;
	private const int DefaultSize = 150;

	private Target _target;
	private int _currentAmount;

	public virtual void SetupTargetInfo(Target target, int currentAmount = 0)
	{
		_target = target;
		_currentAmount = currentAmount;
	}

	public void Show()
	{
		_isReposition = false;
		_icon.spriteName = _target.Type.ToString();
		_icon.MakePixelPerfect();
		// The icon height is scaled to Size, or to 150 if Size is not positive; for example, a
		// 100-pixel sprite gets a scale of 1.5.
		_icon.transform.localScale = Vector2.one * ((Size > 0 ? Size : DefaultSize) / _icon.localSize.y);
		InitItemTarget(_target.Type, _target.Value, _target.Value);
	}

	private void InitItemTarget(TargetType type, int requiredValue, int currentValue)
	{
		if(_label == null)
			return;
		SetCheck(_currentAmount, requiredValue);
		SetText(_currentAmount, requiredValue);
	}

	private void Update()
	{
		if (_isReposition)
		{
			return;
		}
		_isReposition = true;
		_grid.Reposition();
	}

	private void SetText(int value, int total)
	{
		_label.text = value + "/" + total;
		// The label is green only on an exact match and a red tint otherwise.
		_label.color = value == total
			? Color.green
			: new Color(1f, 0.32f, 0.44f);
	}

	private void SetCheck(int value, int total)
	{
		if (_check == null)
		{
			return;
		}
		_check.GetComponent<UISprite>().spriteName = value < total ? "TaskFailed" : "TaskComplete";
	}
}
