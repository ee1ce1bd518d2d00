/*
 * Booster description popup, opened by assigning the static InappType, whose setter stores the
 * type and shows the widget. Init builds two PartBoosterInapp entries and sets up the panel's
 * slide-in tween. In the game scene, Show displays a money panel that follows MoneyService updates
 * until Close or Destroy unsubscribes.
 */
using System;
using UnityEngine;

public class PopupBooster : BasePopup
{
	public static Action<string> BuyAction;

	private static string _inappType;

	private GameObject _panel;

	public static string InappType
	{
		get
		{
			return _inappType;
		}
		set
		{
			_inappType = value;
			WindowManager.Instance.ShowWidget<PopupBooster>();
		}
	}

	protected override void Init()
	{
		base.Init();
		CreateGroup<PartBoosterInapp>(2);
		_panel = Body.transform.Find("Panel").gameObject;
		// The panel tweens from a per-resolution start point to where it sits in the layout, and
		// it is moved to that start point first.
		Vector3 localPosition = ConstantsForResolution.MixingStartPosition[GUIResolution.ResolutionIndex];
		TweenPosition component = _panel.GetComponent<TweenPosition>();
		component.to = _panel.transform.localPosition;
		_panel.transform.localPosition = (component.from = localPosition);
	}

	public override void Show()
	{
		base.Show();
		// The money panel appears only in the game scene, and the money subscription is made only
		// in that case.
		_panel.SetActive(Application.loadedLevelName == GUIStarter.GameSceneName);
		if (_panel.activeSelf)
		{
			Labels["AmountMoney"].text = GameDbController.Instance.GetMoney().ToString();
			MoneyService.UpdateMoneyAction += UpdateMoneyLabel;
		}
	}

	protected override void Translate(IEvent @event = null)
	{
		// bonus4 has no title of its own: on time-limited levels the booster5 title is used,
		// otherwise the booster1 title.
		string text = ((InappType != "bonus4") ? InappType : (AppModel.LevelModel.Metadata.IsTimeLimitedLevel ? "booster5" : "booster1"));
		Labels["PopupName"].text = Translator.Translate(text);
	}

	protected override void Close()
	{
		// Removing a handler that was never added does nothing for a C# event, so this also works
		// when the panel was hidden.
		MoneyService.UpdateMoneyAction -= UpdateMoneyLabel;
		base.Close();
	}

	public override void Destroy()
	{
		MoneyService.UpdateMoneyAction -= UpdateMoneyLabel;
		base.Destroy();
	}

	private void UpdateMoneyLabel()
	{
		Labels["AmountMoney"].text = GameDbController.Instance.GetMoney().ToString();
	}

	protected override void OnClick()
	{
		string name = UIButton.current.name;
		if (name != "Money")
		{
			if (name == "Close")
			{
				Manager.HideWidget<PopupBooster>();
			}
		}
		else
		{
			Manager.ShowWidget<PopupMoney>();
		}
	}
}
