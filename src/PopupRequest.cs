/*
 * Shows a popup of up to nine friend slots for asking friends for extra lives, and keeps a per-day
 * record in PlayerPrefs of which friend ids were already asked. Show fills the slots from the
 * social service's friend profiles, skipping ids recorded today and stopping at a daily total of
 * 200, then switches between the request button and the invite button with a message. The Request
 * button collects ids from the active slots, appends them to today's record, grants one life per
 * id and hides the popup shortly after. The record is tied to a year-month-day stamp, so a new
 * calendar day starts with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Facebook.Unity;
using UnityEngine;

public class PopupRequest : BasePopup
{
    private const string LastLifesRequestDateKey = "LastLifesRequestDateKey";
    private const string LifesRequestUserIdsKey = "LifesRequestUserIdsKey";
    
    /// <summary>
    /// Number of request slots built in Init, and so the most friends Show can place in one
    /// opening.
    /// </summary>
    public const int LimitInBox = 9;

    private PartRequest[] _requests;
    private UIGrid _grid;
    private const float ClosePopupTimeout = 0.1f;

    protected override void Init ()
    {
        base.Init ();
        var popupBody = Body.transform.Find ( "Body");
        var startPos = ConstantsForResolution.MixingStartPosition [GUIResolution.ResolutionIndex];
        popupBody.GetComponent<TweenPosition> ().from = startPos;
		popupBody.localPosition = startPos;

		CreateGroup <PartRequest> (LimitInBox);
		CreateGroup <ScrollItemBox> (5);
		_requests = Body.GetComponentsInChildren <PartRequest> ();
        // The grid is taken from the first slot's parent, so Init needs at least one PartRequest
        // under Body.
        _grid = _requests[0].transform.parent.GetComponent<UIGrid>();
	}

	public override void Show ()
	{
		base.Show ();

		// With no profile list, every slot is hidden; the short-circuit on notify also keeps the
		// checks below from reading Length on null.
		var notify = SocialRemoteService.FriendsProfiles == null;
        var todayRequestedFriends = GetTodayRequestedLifeFriends();
        int todayRequestedFriendsCount = todayRequestedFriends.Count;
		int friendsProfilesIndex = 0;
        int addedPartsCount = 0;
		for (int i = 0; i < _requests.Length; i++) {
			var request = _requests [i];
			if (!notify) {
				// Skips profiles already asked today; friendsProfilesIndex only moves forward, so
				// each profile lands in at most one slot.
				while (friendsProfilesIndex < SocialRemoteService.FriendsProfiles.Length 
                    && todayRequestedFriends.Contains(SocialRemoteService.FriendsProfiles[friendsProfilesIndex].Id)) 
                {
					friendsProfilesIndex++;
				}
			}

			// A slot is hidden once profiles run out or the daily cap is reached: with 195 ids
			// already asked today, only the first 5 slots fill.
			if (notify || friendsProfilesIndex >= SocialRemoteService.FriendsProfiles.Length || todayRequestedFriendsCount + addedPartsCount >= 200) {
					request.IsActive = false;
				continue;
			}

			request.IsActive = true;
			request.UserInfo = SocialRemoteService.FriendsProfiles [friendsProfilesIndex];
                addedPartsCount++;
			friendsProfilesIndex++;
		}
        
		_grid.Reposition ();
		// When no slot was filled, the message and invite button replace the request button.
		Labels ["Message"].gameObject.SetActive (addedPartsCount == 0);
		Buttons ["FBInvite"].gameObject.SetActive (addedPartsCount == 0);
		Buttons ["Request"].gameObject.SetActive (addedPartsCount != 0);
	}

	protected override void Translate (IEvent @event = null) 
	{
		Labels ["PopupName"].text = Translator.Translate ("requestPopupName");
		Labels ["BtnLabel"].text = Translator.Translate ("requestBtnRequest");
		// The key depends only on whether any profiles exist, not on how many were filtered out by
		// today's record.
		Labels ["Message"].text = Translator.Translate (SocialRemoteService.FriendsProfiles != null && SocialRemoteService.FriendsProfiles.Length != 0
			? "requestMessage"
			: "requestNoFriendsMessage");
		Labels ["InviteLabel"].text = Translator.Translate ("fbBtnInvite");
		Labels ["InvLablelDesc"].text = Translator.Translate ("fbBtnInviteDesc");
	}

	protected override void Close ()
	{
	    // Slots are cleared before base.Close, and unused assets are unloaded one unscaled second
	    // later through the task queue.
	    foreach (var info in _requests)
	    {
	        info.Clear();
	    }

        TaskManager.Instance.AddTask(new RunActionTask(() => Resources.UnloadUnusedAssets()), 1f, null, TaskManager.TimeoutMode.Unscaled);

		base.Close ();
	}

	protected override void OnClick ()
	{
	    var btn = UIButton.current.name;
	    switch (btn)
	    {
            case "Close":
                Manager.HideWidget<PopupRequest>();
                break;
            case "Request":
                SendRequests();
                break;
            case "FBInvite":
                SocialNetwork.Get.ShowInviteFriendsDialog("https://fb.me/APP_LINK_ID", RemoteSettings.PostImageURL, b => { });
                Statistic.SocialInvitePressed();
                break;
	    }
	}

    private bool SendRequests()
    {
		List<string> todayRequestedFriends = new List<string> ();
		if (_requests == null)
		    return false;
		
		// Only active slots with a known id count, so slots hidden by Show are left out.
		foreach (PartRequest request in _requests) {
			if (request != null && request.IsActive && request.UserInfo != null
				&& request.UserInfo.Id != null) {
				todayRequestedFriends.Add (request.UserInfo.Id);
			}
		}

        // Nothing is stored or granted when no slot qualified.
        if (todayRequestedFriends.Count == 0)
            return false;

        UpdateRequestedLifeFriends(todayRequestedFriends);
        // One life per requested id is granted at once, while the hide is queued 0.1 unscaled
        // seconds later instead of running inline.
        PlayerLifes.Lifes += todayRequestedFriends.Count;
        TaskManager.Instance.AddTask(new RunActionTask(() => {
                                                           Manager.HideWidget<PopupRequest>();
                                                       }), ClosePopupTimeout, null, TaskManager.TimeoutMode.Unscaled);
	    return true;
	}
    
    private void UpdateRequestedLifeFriends(List<string> userIds)
    {
        // Building on today's stored list drops a list from an earlier day instead of merging it;
        // duplicate ids are not removed.
        List<string> todayRequestedFriends = GetTodayRequestedLifeFriends();
        todayRequestedFriends.AddRange(userIds);

        StringBuilder stringBuilder = new StringBuilder();
        foreach (string todayRequestedFriend in todayRequestedFriends)
        {
            if (stringBuilder.Length > 0)
                stringBuilder.Append(",");
            stringBuilder.Append(todayRequestedFriend);
        }

        // The date and the list are written together and saved, so a later read on the same day
        // sees the new ids.
        PlayerPrefs.SetInt(LastLifesRequestDateKey, GetCurrentDateStamp());
        PlayerPrefs.SetString(LifesRequestUserIdsKey, stringBuilder.ToString());
        PlayerPrefs.Save();
    }

    private List<string> GetTodayRequestedLifeFriends()
    {
        // A missing date defaults to -1, which never equals a stamp, so the first run yields an
        // empty list.
        int lastLifesRequestDate = PlayerPrefs.GetInt(LastLifesRequestDateKey, -1);
        int currentDate = GetCurrentDateStamp();

        if (lastLifesRequestDate != currentDate)
        {
            return new List<string>();
        }

        List<string> todayRequestedFriends = new List<string>();
        string lifesRequestFriendsUserIdsString = PlayerPrefs.GetString(LifesRequestUserIdsKey, "");
        // The length check keeps Split from turning an empty stored value into one empty-string
        // id.
        if (lifesRequestFriendsUserIdsString.Length > 0)
        {
            string[] userIds = lifesRequestFriendsUserIdsString.Split(',');
            todayRequestedFriends.AddRange(userIds);
        }
        return todayRequestedFriends;
    }

    private static int GetCurrentDateStamp()
    {
        DateTime now = DateTime.Now;
        // Packs the local date into one int as year*10000 + month*100 + day, so month 3 day 7 ends
        // in 0307 and a later day always gives a larger stamp.
        return now.Year * 10000 + now.Month * 100 + now.Day;
    }
}
