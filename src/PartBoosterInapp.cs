/*
 * One purchase option in the booster popup: its object name picks a pack of 1 (name 0) or 5 (any
 * other name). On enable it shows the icon and price for PopupBooster.InappType. A successful buy
 * runs PopupBooster.BuyAction, which PartInapp listens to, then hides the popup; a failed buy
 * opens the money popup.
 */
using UnityEngine;

public class PartBoosterInapp : AdvancedBehaviour
{
	[SerializeField]
	private UILabel _price;
	[SerializeField]
	private UILabel _amount;
	[SerializeField]
	private UISprite _icon;

	private int _index;

	public override void OnLevelLoaded()
	{
		_index = int.Parse(name);
		Init();
	}

	private void OnEnable()
	{
		switch (PopupBooster.InappType)
		{
			case "booster5":
				_icon.spriteName = "BoosterIconTime";
				break;
			case "booster1":
				_icon.spriteName = "BoosterIconMoves";
				break;
			case "bonus4":
				_icon.spriteName = AppModel.LevelModel.Metadata.IsTimeLimitedLevel ? "BoosterIconTime" : "BoosterIconMoves";
				break;
			case "booster3":
				_icon.spriteName = "BoosterIconBear";
				break;
			case "booster7":
				_icon.spriteName = "BoosterIconTwist";
				break;
			case "booster4":
				_icon.spriteName = "BoosterIconJocker";
				break;
			case "bonus2":
				_icon.spriteName = "BoosterIconMixer";
				break;
			case "bonus1":
				_icon.spriteName = "BoosterIconManipulator";
				break;
			case "bonus3":
				_icon.spriteName = "BoosterIconRetake";
				break;
			case "bonus5":
				_icon.spriteName = "BoosterIconHive";
				break;
		}
		
		_icon.MakePixelPerfect();
		// The scale is set after MakePixelPerfect, so the native-size sprite is drawn 1.7 times
		// larger.
		_icon.transform.localScale = new Vector3(1.7f, 1.7f, 1f);

		Init();
	}

	private void OnClick()
	{
		if (!MoneyService.BuyItem(PopupBooster.InappType, _index == 0 ? 1 : 5))
		{
			WindowManager.Instance.ShowWidget<PopupMoney>();
		}
		else
		{
			if (PopupBooster.BuyAction != null)
			{
				PopupBooster.BuyAction(PopupBooster.InappType);
			}

			WindowManager.Instance.HideWidget<PopupBooster>();
		}
	}

	private void Init()
	{
		_amount.text = "x" + (_index == 0 ? "1" : "5");
		// The price covers the first 1 or 5 units under FirstXCount mode, the same count that
		// BuyItem uses.
		_price.text = MoneyService.GetPrice(PopupBooster.InappType, _index == 0 ? 1 : 5, MoneyService.PriceCalcMode.FirstXCount).ToString();
	}
}
