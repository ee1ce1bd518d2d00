/*
 * Drives a test scene with a full-width IMGUI column of labels and buttons for social login, full
 * synchronisation and MailService operations. Each OnGUI call first resets the layout in
 * RefreshUI, and each NextButtonRect call then moves one row down. The Accept One button checks
 * that mail exists and the inbox is not empty before touching its first item.
 */
using System;
using UnityEngine;

public class TestRemoteScene : MonoBehaviour
{
	private float buttonYSize;
	private float buttonXSize;
	private float buttonBorder;
	private float buttonYIncrement;
	
	private float currentY;
	
	void Start()
	{
		LogConsole.Initialize();
	}

	private void OnGUI()
	{
		// Layout is rebuilt on every OnGUI call, so rows restart at the top and the width follows
		// the current screen.
		RefreshUI();

		GUI.Label(NextButtonRect(), "Access token : " + SocialNetwork.Get.AccessToken);
		GUI.Label(NextButtonRect(), "User id : " + SocialNetwork.Get.UserId);

		if (GUI.Button(NextButtonRect(), "1. Login"))
		{
			SocialNetwork.Get.Autorize();
		}

		if (GUI.Button(NextButtonRect(), "2. Sycnhronize"))
		{
			// The button forces a full sync, so the social friend list is fetched first.
			SyncGameService.Instance.NeedFullSycnhronisation = true;
			SyncGameService.Instance.Synchronize();
		}

		if (GUI.Button(NextButtonRect(), "4. Get Mail"))
		{
			MailService.GetMail(mail=>
			                    {
				Debug.Log("Mail getted. Inbox:");
				mail.Inbox.ForEach(inbox=>Debug.Log(inbox.ItemId + " " + inbox.ItemType + " " + inbox.RequestTime + " " + inbox.UserId));
				
				Debug.Log("Requests: ");
				mail.Requests.ForEach(request=>Debug.Log(request.ItemType + " " + request.RequestTime + " " + request.UserId));
				
				Debug.Log("Sended Hearts: " + mail.LifePresented.Count);
				Debug.Log("Requested Hearts: " + mail.LifeRequestUsers.Count);
			});
		}

		if (GUI.Button(NextButtonRect(), "5. Request Lifes"))
		{
			MailService.RequestLife(new []{"10000001", "10000002"}, sended=>Array.ForEach(sended, i=>Debug.Log("id : " + i)), ()=> Debug.Log("Send Error"));
		}

		if (GUI.Button(NextButtonRect(), "5. Present Lifes"))
		{
			MailService.PresentLife(new []{"10000001", "10000002"}, sended=>Array.ForEach(sended, i=>Debug.Log("id : " + i)), ()=> Debug.Log("Send Error"));

		}

		if (GUI.Button(NextButtonRect(), "6. Accept All"))
		{
			MailService.AcceptAllInboxItems();
		}

		if (GUI.Button(NextButtonRect(), "7. Accept One"))
		{
			// IsMailAvailable is checked first so that ActualMail.Inbox is read only once mail has
			// loaded.
			if(!MailService.IsMailAvailable || MailService.ActualMail.Inbox.Count < 1)
			{
				Debug.Log("Inbox is empty");
			}
			else
			{
				MailService.AcceptInboxItem(MailService.ActualMail.Inbox[0]);
			}
		}

		if (GUI.Button(NextButtonRect(), "8. Flush All Requests"))
		{
			MailService.FlushAllRequests();
		}
	}
	
	private void Update()
	{
		
	}
	
	void RefreshUI()
	{
		buttonBorder = 2;
		buttonYSize = 51;
		// currentY starts one row above the screen because NextButtonRect increments before use:
		// with increment 53, the first row lands at y=2 and the second at y=55.
		currentY = -buttonYSize;
		// The 2-pixel border appears on both sides, so buttons span Screen.width minus 4.
		buttonXSize = Screen.width - buttonBorder * 2;
		
		buttonYIncrement = buttonYSize + buttonBorder;
	}



	Rect NextButtonRect()
	{
		return new Rect(buttonBorder, currentY += buttonYIncrement, buttonXSize, buttonYSize);
	}
}
