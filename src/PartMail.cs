/*
 * A mail list row for a received gift (inbox) or a friend's request, chosen by which Init method
 * runs. Each Init sets the button color, loads the sender's photo and the item icon, and
 * translates the texts, which are redone on LanguageChangeEvent. A click accepts the gift or sends
 * the request through MailService and marks the row deactive, which swaps the button for a done
 * label. Setting IsVisible clears that mark.
 */
using UnityEngine;

public class PartMail : PartIcon
{
	[SerializeField]
	private UILabel _message;
	[SerializeField]
	private UILabel _btnLabel;
	[SerializeField]
	private UILabel _countLabel;
	[SerializeField]
	private GameObject _countBack;
	[SerializeField]
	private UILabel _accepted;
	[SerializeField]
	private Transform _btn;
	[SerializeField]
	private GameObject _btnGo;
	[SerializeField]
	private UIButton _button;
	[SerializeField]
	private UISprite _itemIcon;
	[SerializeField]
	private UISprite _itemHeart;

	private MailInbox _inbox;
	private MailRequest _request;
	private bool _isDeactive;
	private readonly Vector2 _btnSccale = new Vector2(0.6f, 0.6f);

	public void InitInboxItem(MailInbox inboxInfo)
	{
		IsInboxItem = true;
		_inbox = inboxInfo;
		// Gifts get a green button and requests an orange one; both are scaled to 0.6.
		_button.normalSprite = "ButtonGreen156_4";
		_btn.localScale = _btnSccale;
		InitUserIcon(inboxInfo.UserId);
		SwichIcon(inboxInfo.ItemType);
		Translate();
	}

	public void InitRequestItem(MailRequest requestInfo)
	{
		IsInboxItem = false;
		_request = requestInfo;
		_button.normalSprite = "ButtonOrange156_4";
		_btn.localScale = _btnSccale;
		InitUserIcon(requestInfo.UserId);
		SwichIcon(requestInfo.ItemType);
		Translate();
	}

	private void InitUserIcon(string userId)
	{
		var info = GameDbController.Instance.GetFriendInfo(userId);
		// The old picture is hidden first, so a row reused for a user without a photo shows none.
		SetIcon(null);
		if (info != null && info.GetActualPhoto != "")
		{
			ImageCashService.GetTexture(info.GetActualPhoto, SetIcon);
		}
	}

	private void SwichIcon(MailItemType iconType)
	{
		var countIco = 0;
		_itemIcon.gameObject.SetActive(true);
		_itemHeart.gameObject.SetActive(false);
		// Life and Award show a single heart or gold sprite. DailyBonus looks up the day's reward
		// by the inbox item id, so it needs _inbox to be set.
		switch (iconType)
		{
			case MailItemType.Life:
				_itemIcon.gameObject.SetActive(false);
				_itemHeart.gameObject.SetActive(true);
				_itemHeart.spriteName = "IconHeart";
				countIco = 1;

				break;
			case MailItemType.Award:
				_itemIcon.gameObject.SetActive(false);
				_itemHeart.gameObject.SetActive(true);
				_itemHeart.spriteName = "IconGold";
				countIco = 1;
				break;
			case MailItemType.DailyBonus:
				var data = DailyBonuses.BonusesByDay[_inbox.ItemId];
				countIco = data.Count;
				switch (data.Id)
				{
					case "booster7":
						_itemIcon.spriteName = "BoosterIconTwist";
						break;
					case "booster3":
						_itemIcon.spriteName = "BoosterIconBear";
						break;
					case "booster4":
						_itemIcon.spriteName = "BoosterIconJocker";
						break;
					case "bonus2":
						_itemIcon.spriteName = "BoosterIconMixer";
						break;
					case "money":
						_itemIcon.gameObject.SetActive(false);
						_itemHeart.gameObject.SetActive(true);
						_itemHeart.spriteName = "IconGold";
						break;
				}
				break;

		}
		// The count badge appears only above 1; for example, a daily reward of 3 shows 3 and a
		// life shows nothing.
		_countBack.SetActive(countIco>1);
		_countLabel.text = countIco > 1 ? countIco.ToString() : "";
		_itemIcon.MakePixelPerfect();
		_itemHeart.MakePixelPerfect();
	}

	private void OnEnable()
	{
		EventsBus.AddEventListener(typeof(LanguageChangeEvent), Translate);
	}

	private void OnDisable()
	{
		EventsBus.RemoveEventListener(Translate);
	}

	private void OnClick()
	{
		// Repeat clicks after acceptance are ignored until IsVisible resets the flag.
		if(IsDeactive)
			return;

		if (IsInboxItem)
		{
			MailService.AcceptInboxItem(_inbox);
		}
		else
		{
			MailService.FlushRequest(_request);
		}
		IsDeactive = true;
	}

	private void Translate(IEvent @event = null)
	{
		_message.text = Translator.Translate(IsInboxItem ? "mailItemMessageGift" : "mailItemMessageRequest");
		_btnLabel.text = Translator.Translate(IsInboxItem ? "mailItemBtnAccept" : "mailItemBtnSend");
		_accepted.text = Translator.Translate(IsInboxItem ? "mailItemAccept" : "mailItemSend");
	}

	public bool IsInboxItem { get; private set; }
	public bool IsVisible
	{
		get
		{
			return gameObject.activeSelf;
		}
		set
		{
			// Showing or hiding a row always restores its button.
			IsDeactive = false;
			gameObject.SetActive(value);
		}
	}
	public bool IsDeactive
	{
		get
		{
			return _isDeactive;
		}

		set
		{
			// This hides the action button and shows the accepted label, or the reverse.
			_isDeactive = value;
			_btnGo.SetActive(!value);
			_accepted.gameObject.SetActive(value);
		}
	}
}
