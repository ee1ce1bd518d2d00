using UnityEngine;

public class PartTarget : MonoBehaviour
{
	[SerializeField] private UILabel _label;
	[SerializeField] private UISprite _icon;
	[SerializeField] private GameObject _check;
	private Target _target;
	private int _value;

	private const int Size = 120;

	public System.Collections.Generic.KeyValuePair<Target, int> GetTargetInfo()
	{
		return new System.Collections.Generic.KeyValuePair<Target, int>(_target, _value);
	}

	private void Start()
	{
		EventsBus.AddEventListener(typeof(UpdateTargetsEvent), OnUpdateTargetsEvent);
	}

	private void OnDestroy()
	{
		EventsBus.RemoveEventListener(OnUpdateTargetsEvent);
		// OnAddScoresEvent is never subscribed here, so this removal does nothing.
		EventsBus.RemoveEventListener(OnAddScoresEvent);
	}

	private void OnAddScoresEvent(IEvent @event)
	{
		var e = (AddScoresEvent) @event;
		_value += e.Scores;
		if (_value < _target.Value)
		{
			return;
		}
		_label.text = "";
		_check.SetActive(true);
	}

	private void OnUpdateTargetsEvent(IEvent @event)
	{
		var e = (UpdateTargetsEvent)@event;
		// Ignores other target types and targets already met exactly.
		if (e.Type != _target.Type || _value == _target.Value)
		{
			return;
		}

		// Delta is the change in what is left (-1 for an item collected, +1 for new popcorn), so
		// _value counts up toward the target. If a positive Delta would bring it to zero or below, the
		// requirement is raised instead, so the label never goes negative.
		if (_value > e.Delta)
		{
			_value -= e.Delta;
		}
		else
		{
			_target.Value += e.Delta;
		}

		_label.text = _value + "/" + _target.Value;
		if (AppModel.LevelModel.Metadata.GameMode == GameMode.LightUp || (AppModel.LevelModel.Metadata.GameMode == GameMode.Order && (int) _target.Type < 23))
		{
			// Reports when exactly one unit is left; PartBooster uses this to blink bonus1.
			EventsBus.Publish(new LastTargetEvent(_target.Value - _value == 1));
		}
		if (_value < _target.Value)
		{
			return;
		}
		_check.SetActive(true);
	}

	public void Init(Target target)
	{
		_target = target;
		_label.text = _value + "/" + target.Value;
		_check.SetActive(false);
		_icon.spriteName = target.Type.ToString();
		_icon.MakePixelPerfect();
		// Scales the icon so its height is 120 units whatever the sprite's native size, e.g. 60 px
		// tall gives scale 2.
		_icon.transform.localScale = Vector2.one * (Size/ _icon.localSize.y);
	}
}
