/*
 * Version-check prompt opened with the static Show(type), which stores the type before showing the
 * widget. An Update prompt offers Yes and No. Any other type keeps only a centred Yes button and
 * cannot be dismissed by back, and Critical gets its own message.
 */
using UnityEngine;

public class PopupCheckVersion : BasePopup
{
	private static VersionType _versionType;

	public override void Show()
	{
		base.Show();
		// For Update, No is shown and Yes moves left to x = -335; otherwise No is hidden and Yes
		// sits centred at x = 0.
		Buttons["No"].gameObject.SetActive(_versionType == VersionType.Update);
		Buttons["Yes"].transform.localPosition = new Vector3((_versionType == VersionType.Update) ? (-335) : 0, -295f, 0f);
	}

	protected override void Translate(IEvent @event = null)
	{
		Labels["Message"].text = Translator.Translate("checkMessage" + ((_versionType == VersionType.Critical) ? "Critical" : ""));
		Labels["Yes"].text = Translator.Translate("checBtnYes");
		Labels["No"].text = Translator.Translate("checBtnNo");
	}

	protected override void OnClick()
	{
		string name = UIButton.current.name;
		if (name != "No")
		{
			if (name == "Yes")
			{
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.zenverex.buttons");
				// Yes opens the store page. Only an Update prompt then closes; the other types
				// stay open.
				if (_versionType == VersionType.Update)
				{
					Manager.HideWidget<PopupCheckVersion>();
				}
			}
		}
		else
		{
			Manager.HideWidget<PopupCheckVersion>();
		}
	}

	public static void Show(VersionType type)
	{
		_versionType = type;
		WindowManager.Instance.ShowWidget<PopupCheckVersion>();
	}

	/// <summary>
	/// Overrides the base back handling with nothing, so the back button leaves the prompt open.
	/// </summary>
	public override void OnBackAction()
	{
	}
}
