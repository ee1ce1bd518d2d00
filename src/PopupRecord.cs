/*
 * Shows a level leaderboard: friends' scores when logged in and friends are enabled, with the
 * player's own entry inserted by score and the list capped at 15 rows. Init builds the rows and
 * sets the panel's slide-in tween. Show starts the social buttons and fills the list. After a
 * successful authorization, the list is rebuilt once on the next social sync. Hide and Destroy
 * remove both subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupRecord : BaseTargetPopup
{
	private const int LimitInBox = 3;
	private UIGrid _grid;

	private PartRecord[] _records;
	public const int MaxRecordsCount = 15;

	protected override void Init()
	{
		base.Init();

		// Builds one group of three rows and five scroll boxes, then collects every PartRecord.
		// The grid is taken from the first row's parent.
		CreateGroup<PartRecord>(LimitInBox);
		CreateGroup<ScrollItemBox>(5);
		_records = Body.GetComponentsInChildren<PartRecord>();
		_grid = _records[0].transform.parent.GetComponent<UIGrid>();

		GameObject go = Body.transform.Find("Panel").gameObject; 

		var tweener = go.GetComponent<TweenPosition>();
		// The panel's placed position becomes the tween target, and the panel starts at zero so it
		// slides into place.
		tweener.to = go.transform.localPosition;

		go.transform.localPosition = tweener.from = Vector3.zero;
		go.transform.GetChild(0).gameObject.SetActive(false);
	}

	public override void Show()
	{
		base.Show();
		SocialButtons.Start(Buttons);
		SocialButtons.AuthorizationCompleted += AuthorizationCompleted;

		UpdateRecord();
	}

	public override void Hide()
	{
		SocialButtons.AuthorizationCompleted -= AuthorizationCompleted;
		SocialButtons.Stop();

		SocialRemoteService.OnSycnhronized -= UpdateRecord;

		base.Hide();
	}

	public override void Destroy()
	{
		SocialButtons.AuthorizationCompleted -= AuthorizationCompleted;
		SocialButtons.Stop();

		SocialRemoteService.OnSycnhronized -= UpdateRecord;

		base.Destroy();
	}

	private void AddPlayerProfile(List<KeyValuePair<LevelInfo, SocialUserInfo>> profiles)
	{
		// Uses the player's stored friend profile when logged in. Otherwise, or if none is found,
		// it uses the empty profile.
		SocialUserInfo info = SocialNetwork.Get.IsLoggedIn ? GameDbController.Instance.GetFriendInfo(SocialNetwork.Get.UserId) : null;
		if (info == null) info = SocialUserInfo.EmptyPlayerProfile;
		SocialUserInfo userInfo = info;

		if (userInfo.Id == SocialNetwork.Get.UserId)
		{
			userInfo.FirstName = Translator.Translate("player");
		}

		// A level with no stored info counts as score 0.
		LevelInfo levelInfo = GameDbController.Instance.GetLevelInfo(GameplaySettings.Level) ?? new LevelInfo(GameplaySettings.Level, 0, 0, false, false, 0);
		int i = 0;
		foreach (KeyValuePair<LevelInfo, SocialUserInfo> t in profiles)
		{
			// The insert position is the first entry whose score is not higher than the player's.
			// With scores 900, 500, 500, 200 and a player score of 500, the player goes in at
			// index 1, ahead of equal scores.
			if (t.Key.Score <= levelInfo.Score)
				break;
			i++;
		}
		profiles.Insert(i, new KeyValuePair<LevelInfo, SocialUserInfo>(levelInfo, userInfo));

		// After the insert, entries past the first 15 are dropped, so the lowest score can be cut.
		if (profiles.Count > MaxRecordsCount)
		{
			profiles.RemoveRange(MaxRecordsCount, (profiles.Count - MaxRecordsCount));
		}
	}

	protected void UpdateRecord()
	{
		// Removes itself, so each sync subscription causes one rebuild.
		SocialRemoteService.OnSycnhronized -= UpdateRecord;

		var profiles = (SocialNetwork.Get.IsLoggedIn && _showFriends) ? GameDbController.Instance.GetFriendsLevelInfosWithProfiles(GameplaySettings.Level, MaxRecordsCount) : new List<KeyValuePair<LevelInfo, SocialUserInfo>>();
        // Counted before the player's entry is added, so it holds friends only.
        _friendsRecordsCount = profiles.Count;

		AddPlayerProfile(profiles);

		for (int i = 0; i < _records.Length; i++)
		{
			// Rows beyond the list are hidden. Only rows that are shown get data.
			_records[i].SetActive(i < profiles.Count);
            if (i < profiles.Count) _records[i].Init(profiles[i], i);
		}

		_grid.Reposition();
	}

	private void AuthorizationCompleted(bool isCorrect)
	{
		// A failed authorization adds no sync subscription.
		if (!isCorrect) return;

		SocialRemoteService.OnSycnhronized += UpdateRecord;
	}

    protected bool _showFriends = true;
    protected int _friendsRecordsCount;
}
