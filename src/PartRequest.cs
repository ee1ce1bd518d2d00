/*
 * A selectable friend row: IsActive ties visibility to the toggle, and setting UserInfo shows the
 * name and loads the photo.
 */
using UnityEngine;

public class PartRequest : PartIcon
{
	private const int NameLenghtLimit = 10;
	
	[SerializeField]
	private UILabel _name;
	private UIToggle _toggle;
	private SocialUserInfo _userInfo;

	private void Awake()
	{
		_toggle = GetComponent<UIToggle>();
	}

	public void Clear()
	{
		SetIcon(null);
	}

	public bool IsActive
	{
		get
		{
			return gameObject.activeSelf && _toggle.value;
		}
		set
		{
			gameObject.SetActive(value);
			_toggle.value = value;
		}
	}

	public SocialUserInfo UserInfo
	{
		get
		{
			return _userInfo;
		}

		set
		{
			_userInfo = value;
			// Names over 10 characters keep their first 9 plus a dot, so an 11-letter name becomes
			// 9 letters and a period.
			_name.text = _userInfo.FirstName.Length > NameLenghtLimit ? _userInfo.FirstName.Substring(0, 9) + "." : _userInfo.FirstName;

			SetIcon(null);

			if (_userInfo.GetActualPhoto != "")
			{
				ImageCashService.GetTexture(_userInfo.GetActualPhoto, SetIcon);
			}
		}
	}
}
