/*
 * Confirmation popup opened with the static Show(type, callback). The message key is exitMessage
 * followed by the ConfirmType name, for example exitMessageFb. Yes sets _isExit before hiding, so
 * Close runs the callback after the popup closes; No only hides.
 */
using System;
using UnityEngine;

public class PopupExit : BasePopup
{
	private static ConfirmType _confirm;

	private static Action _callback;

	private bool _isExit;

	public override void Show()
	{
		base.Show();
		// Reset on each showing so that an earlier Yes does not carry over.
		_isExit = false;
	}

	protected override void Translate(IEvent @event = null)
	{
		Labels["Message"].text = Translator.Translate("exitMessage" + _confirm);
		Labels["Yes"].text = Translator.Translate("exitBtnYes");
		Labels["No"].text = Translator.Translate("exitBtnNo");
	}

	protected override void Close()
	{
		base.Close();
		if (_isExit && _callback != null)
		{
			_callback();
		}
	}

	protected override void OnClick()
	{
		switch (UIButton.current.name)
		{
		case "No":
			Manager.HideWidget<PopupExit>();
			break;
		case "Yes":
			_isExit = true;
			Manager.HideWidget<PopupExit>();
			break;
		}
	}

	public static void Show(ConfirmType type, Action callback)
	{
		_confirm = type;
		_callback = callback;
		WindowManager.Instance.ShowWidget<PopupExit>();
	}
}
