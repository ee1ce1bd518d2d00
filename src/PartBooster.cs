/*
 * A gameplay booster button that sets its booster id and type from its object name. A click either
 * asks to buy the booster, applies it at once, or, for the two toggle boosters, arms it as the
 * single active booster until PublishEvent sends it. PublishEvent raises ApplyBoosterEvent, and
 * Callback then spends one unit from the tutorial count or the inventory, resets the toggle and
 * re-enables the buttons. Event-bus listeners and a timer loop make some boosters pulse.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

public class PartBooster : PartInapp
{
	private const float BlinkTime = 0.7f;
	private PartBooster[] _boosters;
	private Boosters _type;
	private bool _isOnceUsePerGame;
	private bool _isTwoStateBooster;
	private CandyFieldView _fieldView;
	private TweenScale _blinkTween;
	/// <summary>
	/// The armed two-state booster, shared by every instance; it is cleared on publish and on
	/// destroy.
	/// </summary>
	private static PartBooster _activatedBoster;
	public static PartBooster CurrentActivatedBoster { get { return _activatedBoster; } }
	
	public bool ButtonEnabled
	{
		set
		{
			if (!enabled)
			{
				return;
			}
			// Disabled components ignore this, and two-state boosters stay clickable while others
			// are switched off.
			_btn.isEnabled = value || _isTwoStateBooster;
		}
	}

	public override void OnLevelLoaded()
	{
		_toggle.value = false;
		Init(int.Parse(name));

		EventsBus.AddEventListener(typeof(LastTargetEvent), OnLastTargetEvent);
		EventsBus.AddEventListener(typeof(PlayerMovesCountChangedEvent), OnPlayerMovesCountChangedEvent);
	}

	private void OnLastTargetEvent(IEvent @event)
	{
		if (Id != "bonus1")
		{
			return;
		}

		if (((LastTargetEvent) @event).Status)
		{
			StartBlink();
			return;
		}

		StopBlink();
	}

	private void OnPlayerMovesCountChangedEvent(IEvent @event)
	{
		if (Id != "bonus4")
		{
			return;
		}

		// This needs an exact match on moves left, so the pulse starts as the count reaches the
		// threshold, and only after level 5.
		if (((PlayerMovesCountChangedEvent) @event).MovesCountLeft == FieldSettings.BlinkBonusMovesBoosterOnMovesLeft && 
			enabled && 
			GameplaySettings.Level > 5 && 
			!AppModel.LevelModel.GameIsEnding)
		{
			StartBlink();
		}
	}

	private void OnDestroy()
	{
		EventsBus.RemoveEventListener(OnLastTargetEvent);
		EventsBus.RemoveEventListener(OnPlayerMovesCountChangedEvent);

		_activatedBoster = null;
	}

	public void StartBlink()
	{
		_blinkTween = UITweener.Begin<TweenScale>(_ico.gameObject, BlinkTime);
		_blinkTween.from = new Vector3(1f, 1f, 1f);
		_blinkTween.to = new Vector3(1.2f, 1.2f, 1.2f);
		_blinkTween.style = UITweener.Style.PingPong;
	}

	public void StopBlink()
	{
		if (_blinkTween == null)
		{
			return;
		}

		// Switching to Once and reversing lets the scale ease back toward 1 instead of stopping
		// mid-pulse.
		_blinkTween.style = UITweener.Style.Once;
		_blinkTween.PlayReverse();
		_blinkTween = null;
	}

	protected override void Init(int index)
	{
		_boosters = transform.parent.GetComponentsInChildren<PartBooster>();
		
		// Indices 0 and 1 are the two-state boosters and 2 and 3 act at once; any other index
		// leaves Id unchanged.
		switch (index)
		{
			case 0:
				Id = "bonus2";
				_isTwoStateBooster = true;
				break;
			case 1:
				Id = "bonus1";
				_isTwoStateBooster = true;
				break;
			case 2:
				Id = "bonus3";
				break;
			case 3:
				Id = "bonus5";
				break;
		}
		_type = (Boosters) int.Parse(name);
		// A time booster on a moves level becomes a moves booster, and the icon name follows, e.g.
		// BoosterIconMoves.
		if (_type == Boosters.Time && !AppModel.LevelModel.Metadata.IsTimeLimitedLevel)
		{
			_type = Boosters.Moves;
		}

		_ico.spriteName = "BoosterIcon" + _type;
		_ico.MakePixelPerfect();

		_fieldView = FindObjectOfType<CandyFieldView>();
		base.Init(index);
	}
	
	private void SetupTimerBlink()
	{
		// This pairs with StartTimerBlink: one queues the blink for when time left drops to the
		// threshold, and the other queues a stop and re-arm for when it rises above it.
		AddLoadAction(StartTimerBlink, () => AppModel.LevelModel.ViewTimeLeft <= FieldSettings.BlinkBonusTimeBoosterOnTimeLeft);
	}

	private void StartTimerBlink()
	{
		if (enabled && !AppModel.LevelModel.GameIsEnding)
		{
			StartBlink();
		}

		AddLoadAction(() =>
		              {
			              StopBlink();
			              SetupTimerBlink();
		              },
		              () => AppModel.LevelModel.ViewTimeLeft > FieldSettings.BlinkBonusTimeBoosterOnTimeLeft);
	}

	private void OnClick()
	{
		StopBlink();

		// The toggle is queued back to off when the game is ending, or when the field is busy and
		// the booster is owned (Buy returns false). Buy also records this Id for the popup when
		// the booster is not owned.
		if (AppModel.LevelModel.GameIsEnding ||
		    (_fieldView.HasActiveWork && Id != "bonus4" && !Buy()))
		{
			AddLoadAction(() =>
			              {
				              _toggle.value = false;
			              },
			              () => true);

			return;
		}
		
		if (Buy())
		{
			return;
		}

		if (!_isTwoStateBooster)
		{
			EventsBus.Publish(new HideHintEvent());
			PublishEvent();
			
			return;
		}
		
		_activatedBoster = _toggle.value ? null : this;
		
		foreach (PartBooster booster in _boosters)
		{
			// Outside tutorials, an off toggle leaves only this button enabled and an on toggle
			// enables all of them; during tutorials each button follows its collider.
			booster.ButtonEnabled = TutorManager.Instance.IsTutorShow ? booster.GetComponent<Collider>().enabled : _toggle.value || booster.name == name;
			
			if (booster == this)
			{
				continue;
			}
			
			booster._toggle.value = false;
		}
	}

	public void PublishEvent(Index2D? index = null)
	{
		// A tutorial count of -1 means no tutorial units, so with none in the inventory nothing is
		// applied.
		if (GameDbController.Instance.CountInInventory(Id) <= 0 && TutorCount <= -1)
		{
			return;
		}

		EventsBus.Publish(new ApplyBoosterEvent(_type, Callback, index, false));
		ActionsManager.LogAction("booster_used", 1);
		ActionsManager.LogAction("booster_used_" + _type, 1);
		_activatedBoster = null;
	}

	private void SetDisabled()
	{
		_btn.isEnabled = false;
		enabled = false;
		var color = _ico.color;
		color.a = 0.4f;
		_ico.color = color;
		DisableView();
	}

	private void Callback(bool isApplyed)
	{
		if (!isApplyed)
		{
			return;
		}

		foreach (PartBooster booster in _boosters)
		{
			booster.ButtonEnabled = !TutorManager.Instance.IsTutorShow || booster.GetComponent<Collider>().enabled;
		}

		if (TutorCount > -1)
		{
			TutorCount = -1;
			UpdateItem(Id);
		}
		else
		{
			GameDbController.Instance.GetFromInventory(Id, 1);
		}

		bool enabled = _toggle.enabled;
		// The toggle is enabled briefly so its value can be written; a disabled toggle ends false
		// and an enabled one flips.
		_toggle.enabled = true;
		
		// выключаем бустер при применении
		_toggle.value = enabled && !_toggle.value;
		_toggle.enabled = enabled;
		
		if (_isOnceUsePerGame)
		{
			SetDisabled();
		}

		Statistic.BoosterUsed(Id, GameplaySettings.Level, CandyColorHelper.ActivePolicy.Name);
	}
}
