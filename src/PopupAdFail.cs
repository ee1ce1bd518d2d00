/*
 * Popup shown when an ad fails: it sets its translated message and button label, and its Yes
 * button hides it.
 */
using UnityEngine;

public class PopupAdFail : BasePopup
{
	protected override void Translate(IEvent @event = null)
	{
		base.Labels["Message"].text = Translator.Translate("adFailMessage");
		base.Labels["Yes"].text = Translator.Translate("adFailBtnOk");
	}

	protected override void OnClick()
	{
		string name = UIButton.current.name;
		if (name == "Yes")
		{
			base.Manager.HideWidget<PopupAdFail>();
		}
	}
}
