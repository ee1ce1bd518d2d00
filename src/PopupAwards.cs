/*
 * Shows one award with its count and an icon chosen from the award id. Callers set the static
 * MessageKey, AwardToShow and OnClose before showing the widget. Show translates the title and
 * draws AwardToShow, and Close passes control to OnClose. Pressing the Award button hides the
 * popup.
 */
using System;
using UnityEngine;

public class PopupAwards : BasePopup
{
	public static string MessageKey = "awardsPopupName";

	private UISprite _icon;

	public static AwardMeta AwardToShow;

	public static Action OnClose;

	protected override void Init()
	{
		base.Init();
		_icon = Body.transform.Find("Body").Find("Awards").Find("Award")
			.Find("IconAll")
			.Find("Icon")
			.GetComponent<UISprite>();
	}

	public override void Show()
	{
		base.Show();
		Translate();
		InitAward(AwardToShow);
	}

	private void InitAward(AwardMeta meta)
	{
		// Extra scale applied after MakePixelPerfect; only money shrinks. For example, a gold icon
		// sized natively to 80 px wide ends at 80 × 0.625 = 50.
		float iconScale = 1f;
		Labels["Amount"].text = "x" + meta.Count;
		// Reset first so the previous award's scale does not compound with iconScale.
		_icon.transform.localScale = Vector3.one;
		_icon.gameObject.SetActive(value: true);
		// An id not listed here keeps whatever sprite the icon last had.
		switch (meta.Id)
		{
		case "bonus5":
			_icon.spriteName = "BoosterIconHive";
			break;
		case "booster7":
			_icon.spriteName = "BoosterIconTwist";
			break;
		case "booster3":
			_icon.spriteName = "BoosterIconBear";
			break;
		case "booster4":
			_icon.spriteName = "BoosterIconJocker";
			break;
		case "bonus2":
			_icon.spriteName = "BoosterIconMixer";
			break;
		case "bonus3":
			_icon.spriteName = "BoosterIconRetake";
			break;
		case "bonus1":
			_icon.spriteName = "BoosterIconManipulator";
			break;
		case "booster5":
			_icon.spriteName = "BoosterIconTime";
			break;
		case "booster1":
			_icon.spriteName = "BoosterIconMoves";
			break;
		case "bonus4":
			_icon.spriteName = "BoosterIconMoves";
			break;
		case "money":
			_icon.spriteName = "IconGold";
			iconScale = 0.625f;
			break;
		case "lifes":
			_icon.spriteName = "IconHeart";
			break;
		}
		_icon.MakePixelPerfect();
		_icon.transform.localScale *= iconScale;
	}

	protected override void Translate(IEvent @event = null)
	{
		Labels["PopupName"].text = Translator.Translate(MessageKey);
		Labels["Ok"].text = Translator.Translate("awardsBtnOk");
	}

	protected override void Close()
	{
		base.Close();
		if (OnClose != null)
		{
			// The callback is copied and the static state is cleared before it runs, so the
			// callback can set a new award and OnClose and show this popup again. AwardToShow is
			// only cleared when a callback was set.
			Action onClose = OnClose;
			AwardToShow = null;
			OnClose = null;
			onClose();
		}
	}

	protected override void OnClick()
	{
		string name = UIButton.current.name;
		if (name == "Award")
		{
			Manager.HideWidget<PopupAwards>();
		}
	}
}
