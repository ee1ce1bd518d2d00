/*
 * Static helper that manages the Facebook login and logout buttons of whichever screen passes its
 * buttons to Start. Button visibility follows the login state, and the exit button is styled for
 * the current network. A login click disables the buttons until SocialNetwork reports success or
 * failure, and AuthorizationCompleted then reports the result. Start and Stop bracket each use,
 * and token expiry refreshes the buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class SocialButtons
{
	private const string FirstAuthorizeKey = "FirstSocialAuthorize";

	/// <summary>
	/// Only buttons with these names are taken from the dictionary passed to Start.
	/// </summary>
	private static readonly string[] Names = new string[2]
	{
		"FB",
		"SocialExit"
	};

	/// <summary>
	/// Set to true on a successful authorization and never reset in this class.
	/// </summary>
	public static bool SocialAuthorizedInSession;

	private static List<UIButton> _btns;

	private static bool _isFirstAuthorize;

	public static event Action<bool> AuthorizationCompleted;

	public static void Start(Dictionary<string, UIButton> btns)
	{
		// True while no FirstSocialAuthorize preference exists; it only decides whether a
		// first-authorize statistic is sent.
		_isFirstAuthorize = !PlayerPrefs.HasKey("FirstSocialAuthorize");
		_btns = new List<UIButton>();
		string[] names = Names;
		foreach (string key in names)
		{
			if (btns.Keys.Contains(key))
			{
				UIButton uIButton = btns[key];
				_btns.Add(uIButton);
				OnStarted(uIButton.gameObject);
			}
		}
		SocialNetwork.OnAccessTokenExpired += OnSocialNetworkAccessTokenExpired;
	}

	private static void OnSocialNetworkAccessTokenExpired(string networkId)
	{
		// Visibility is refreshed half a second later on unscaled time, so the refresh also runs
		// while the time scale is 0.
		TaskManager.Instance.AddTask(new RunActionTask(BtnsVisible), 0.5f, null, TaskManager.TimeoutMode.Unscaled);
	}

	public static void Stop()
	{
		RemoveHandlers();
		_btns = null;
	}

	public static void OnClick()
	{
		switch (UIButton.current.name)
		{
		case "FB":
			OnSocialNetworkConnectClicked("fb");
			break;
		case "SocialExit":
		{
			string id = SocialNetwork.CurrentNetworkId;
			// Logout is offered only for the fb network, behind a confirmation whose Yes calls
			// LogOut.
			if (id == "fb")
			{
				PopupExit.Show(ConfirmType.Fb, LogOut);
			}
			break;
		}
		}
	}

	private static void OnStarted(GameObject btn)
	{
		bool activeSelf = btn.activeSelf;
		switch (btn.name)
		{
		case "VK":
		case "OK":
		case "FB":
			btn.SetActive(!SocialNetwork.Get.IsLoggedIn);
			break;
		case "SocialExit":
			btn.SetActive(SocialNetwork.Get.IsLoggedIn);
			if (SocialNetwork.Get.IsLoggedIn)
			{
				InitExitButton(btn);
			}
			break;
		}
		// The appearance animation plays only when a button goes from hidden to shown, not when it
		// is hidden or left unchanged.
		if (activeSelf != btn.activeSelf && !activeSelf)
		{
			GuiAnimation component = btn.GetComponent<GuiAnimation>();
			if (component != null)
			{
				component.Play();
			}
		}
	}

	private static void InitExitButton(GameObject btn)
	{
		GameObject gameObject = btn.transform.Find("BtnBody").Find("Sprite").gameObject;
		UISprite component = gameObject.GetComponent<UISprite>();
		string id = SocialNetwork.CurrentNetworkId;
		if (id == "fb")
		{
			btn.GetComponentInChildren<UILabel>().text = Translator.Translate("optionsBtnFBClose");
			btn.GetComponent<UIButton>().normalSprite = "ButtonBlue156_4";
			component.spriteName = "LogoFB";
		}
		component.MakePixelPerfect();
	}

	private static void OnSocialNetworkConnectClicked(string networkId)
	{
		if (_isFirstAuthorize)
		{
			Statistic.CustomEvent("first_start_social_authorize");
		}
		// Handlers are added on each click and removed in both result handlers, so each attempt
		// gets one result.
		AddHandlers();
		SocialNetwork.GetNetwork(networkId).Autorize();
		Statistic.SocialConnectPressed();
		// The buttons stay disabled until a result arrives, which blocks a second attempt in the
		// meantime.
		BtnsEnabled(false);
	}

	private static void LogOut()
	{
		SocialRemoteService.LogOut();
		BtnsVisible();
	}

	private static void AddHandlers()
	{
		SocialNetwork.OnUserAuthorized += SocialNetworkOnOnUserAuthorized;
		SocialNetwork.OnUserAuthorizationFailed += SocialNetworkOnOnUserAuthorizationFailed;
	}

	private static void RemoveHandlers()
	{
		SocialNetwork.OnUserAuthorized -= SocialNetworkOnOnUserAuthorized;
		SocialNetwork.OnUserAuthorizationFailed -= SocialNetworkOnOnUserAuthorizationFailed;
		// This also drops the token-expiry subscription made in Start, so after any authorization
		// result, expiry no longer refreshes the buttons until Start runs again.
		SocialNetwork.OnAccessTokenExpired -= OnSocialNetworkAccessTokenExpired;
	}

	private static void BtnsEnabled(bool value)
	{
		if (_btns == null)
		{
			return;
		}
		foreach (UIButton item in _btns)
		{
			item.isEnabled = value;
		}
	}

	private static void BtnsVisible()
	{
		if (_btns == null)
		{
			return;
		}
		foreach (UIButton item in _btns)
		{
			OnStarted(item.gameObject);
		}
	}

	private static void SocialNetworkOnOnUserAuthorized(string s, string s1)
	{
		// The order is: drop the handlers, refresh visibility, re-enable the buttons, then notify
		// listeners with true.
		SocialAuthorizedInSession = true;
		RemoveHandlers();
		BtnsVisible();
		BtnsEnabled(true);
		if (SocialButtons.AuthorizationCompleted != null)
		{
			SocialButtons.AuthorizationCompleted(obj: true);
		}
	}

	private static void SocialNetworkOnOnUserAuthorizationFailed(string s)
	{
		RemoveHandlers();
		BtnsVisible();
		BtnsEnabled(true);
		if (SocialButtons.AuthorizationCompleted != null)
		{
			SocialButtons.AuthorizationCompleted(obj: false);
		}
		Statistic.CustomEvent("social_login_failed");
	}
}
