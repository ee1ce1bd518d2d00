using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Threading;

/// <summary>
/// Runs game synchronisation as a lazily created, scene-persistent singleton. Synchronize either
/// sends a request at once or, for a full sync, first fetches app friends and attaches their ids,
/// falling back to a request without them on error. OnSuccess applies the game state immediately
/// and runs the database merge in an AsyncTask. When that task completes, it shows update and award
/// dialogs and raises OnSycnhronized. NeedFullSycnhronisation starts true, is cleared after each
/// success and is set again after a long pause.
/// </summary>
public class SyncGameService : MonoBehaviour
{
	public const string NeedForceLifesSyncKey = "NeedForceLifesSyncKey";
	static SyncGameService _instance;
	private DateTime _appPauseTime;
	private DateTime startTime;
	
	public bool NeedFullSycnhronisation
	{
		get;
		set;
	}
	
	public event Action<string[]> OnGetAppFriends;
	public event Action OnSycnhronized;
	public event Action OnPlayerSynced;
	
	public static SyncGameService Instance
	{
		get
		{
			if (_instance == null)
			{
				var obj = new GameObject("SyncGameService");
				_instance = obj.AddComponent<SyncGameService>();
			}
			return _instance;
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad(this);
		// A full sync is requested for the first run after creation.
		NeedFullSycnhronisation = true;
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			_appPauseTime = DateTime.Now;
		}
		else
		{
			// Resuming 15 minutes after a pause forces a full sync; 5 minutes does not. A resume
			// with no recorded pause compares against DateTime's default and also forces one.
			if((DateTime.Now - _appPauseTime).TotalMinutes >= 10) //10 mins
			{
				NeedFullSycnhronisation = true;
				Synchronize();
			}
		}
	}
	
	/// <summary>
	/// Returns false only when the server is unavailable; true means a request was started, not
	/// that it finished.
	/// </summary>
	public bool Synchronize()
	{
		startTime = DateTime.Now;
		
		if (!RemoteService.IsServerAvailable)
		{
			return false;
		}
		
		if(NeedFullSycnhronisation)
		{
			SocialNetwork.Get.GetAppFriends(OnAppFriendsGetted, OnAppFriendsGettingError);
		}
		else
		{
			CreateSyncRequest().Execute();
		}
		
		return true;
	}
	
	private SyncGameRequest CreateSyncRequest()
	{
		var request = new SyncGameRequest(NeedFullSycnhronisation, OnSuccess, OnError);
		var maxUnlockedLevel = GameDbController.Instance.GetLastUnlockedLevelIndex();
		var sector = GameMapMetaManager.Instance.GetSectorForLevel(maxUnlockedLevel);
		request.SetLevels(GameDbController.Instance.GetUnsyncedLevelsInfos(), maxUnlockedLevel, sector);
		request.SetInventory(GameDbController.Instance.GetFullInventory());
		request.SetMoney(GameDbController.Instance.GetMoney(), GameDbController.Instance.GetLastSyncedMoney());
		// The forced-lives flag is read from PlayerPrefs and is cleared again in UpdateGameState.
		request.SetLifes(PlayerLifes.Lifes, PlayerLifes.TimeToFullLifesRestore, PlayerLifes.LifesMax, PlayerPrefs.GetInt(NeedForceLifesSyncKey) == 1);
		return request;
	}
	
	private void OnAppFriendsGetted(string[] ids)
	{
		var request = CreateSyncRequest();
		request.SetAppFriends(ids);
		// The request is dispatched before OnGetAppFriends fires, so subscribers see the ids while
		// the sync is still in flight.
		request.Execute();
		
		if(OnGetAppFriends != null)
		{
			OnGetAppFriends(ids);
		}
	}
	
	private void OnAppFriendsGettingError(string error)
	{
		CreateSyncRequest().Execute();
	}
	
	private void OnError(string error)
	{
		Debug.LogError(error);
	}
	
	/// <summary>
	/// Runs inside the AsyncTask from OnSuccess: local levels are marked synced, the server
	/// inventory is written, progress is merged, and then the database is closed.
	/// </summary>
	private void UpdateData(SyncData data, string playerId)
	{
		GameDbController.Instance.SetLevelsToSynced();
		Thread.Sleep(50);
		UpdateInventory(data);
		Thread.Sleep(50);
		UpdateLevelsProgress(data, playerId);
		GameDbController.Instance.Close();
	}
	
	private void UpdateInventory(SyncData data)
	{
		foreach (var item in data.InventoryItems)
		{
			// The server amount is passed as both the amount and the second value.
			GameDbController.Instance.SetAmountInInventory(item.Key, item.Value, item.Value);
		}
	}
	
	private void UpdateLevelsProgress(SyncData data, string playerId)
	{
		// The player's own entry is applied and then removed, so every remaining entry is treated
		// as a friend.
		if(data.UsersProgress.Keys.Contains(playerId))
		{
			UpdateUserProgress(data.UsersProgress[playerId]);
			data.UsersProgress.Remove(playerId);
		}
		
		foreach (var level in data.UnockedBonusLevels)
		{
			GameDbController.Instance.UpdateLevelInfo(new LevelInfo(level, 0, 0, false, true), true);
		}
		
		// OnPlayerSynced is queued on ActionQueue rather than raised directly from the worker.
		ActionQueue.Instance.AddAction(() =>
		{
			if (OnPlayerSynced != null)
			{
				OnPlayerSynced();
			}
		});
		
		if(data.UsersProgress.Count > 0)
		{
			Dictionary<string, List<LevelInfo>> allFriendsLevelInfos = GameDbController.Instance.GetAllFriendLevelInfos();
			
			foreach (var friend in data.UsersProgress)
			{
				UpdateFriendProgress(friend.Key, friend.Value, allFriendsLevelInfos);
				Thread.Sleep(50);
			}
		}
	}
	
	/// <summary>
	/// Keeps server levels whose LevelId is missing locally or whose Score differs. Server {1:100,
	/// 2:50} against local {1:100} yields only level 2. A change only in stars is not kept.
	/// </summary>
	private List<LevelInfo> GetLevelsToInsert(List<LevelInfo> levelInfos, List<LevelInfo> dbLevelInfos)
	{
		var toInsert = new List<LevelInfo>();
		foreach (var info in levelInfos)
		{
			var dbLevelInfo = dbLevelInfos.Find(dbInfo => dbInfo.LevelId == info.LevelId);
			if (dbLevelInfo == null || dbLevelInfo.Score != info.Score)
			{
				toInsert.Add(info);
			}
		}
		return toInsert;
	}
	
	private void UpdateUserProgress(List<LevelInfo> levelInfos)
	{
		var dbLevelInfos = GameDbController.Instance.GetPlayerLevelsInfos(0, int.MaxValue);
		var toInsert = GetLevelsToInsert(levelInfos, dbLevelInfos);
		
		GameDbController.Instance.UpdateLevelInfos(toInsert, true);
	}
	
	private void UpdateFriendProgress(string friendId, List<LevelInfo> levelInfos, Dictionary<string, List<LevelInfo>> allFriendDBInfos)
	{
		// A friend with no local records has every server level written; otherwise only the
		// differences are written, and an empty difference means no write.
		var dbLevelInfos = allFriendDBInfos.ContainsKey(friendId) ? GetLevelsToInsert(levelInfos, allFriendDBInfos[friendId]) : levelInfos;
		
		if (dbLevelInfos.Count == 0)
		{
			return;
		}
		
		GameDbController.Instance.UpdateFriendLevelInfos(friendId, dbLevelInfos);
	}
	
	/// <summary>
	/// Negative server values mean "no value" and leave local state unchanged. Time to full lives
	/// is rebased on the server clock and applied only while lives are below LifesMax.
	/// </summary>
	public void UpdateGameState(SyncData data)
	{
		if (data.Game == null)
		{
			return;
		}
		
		if (data.Game.Money >= 0)
		{
			GameDbController.Instance.UpdateMoney(data.Game.Money, data.Game.Money);
		}
		
		if (data.Game.Lifes >= 0)
		{
			PlayerLifes.Lifes = data.Game.Lifes;
		}
		
		if (data.Game.LifesExtra >= 0)
		{
			PlayerLifes.SetExtraLifes(data.Game.LifesExtra);
		}
		
		PlayerPrefs.SetInt(NeedForceLifesSyncKey, 0);
		
		if (data.Game.TimeToRecoverAllLifes > 0 && data.ServerTime > 0 && PlayerLifes.Lifes < PlayerLifes.LifesMax)
		{
			PlayerLifes.TimeToFullLifesRestore = data.Game.TimeToRecoverAllLifes - data.ServerTime;
		}
		
		if (data.Game.Level > 0)
		{
			// With the last unlocked level at 5 and Game.Level at 8, levels 6, 7 and 8 are
			// created. Levels 6 and 7 get a true fourth LevelInfo argument and level 8 gets false.
			for (int levelIndex = GameDbController.Instance.GetLastUnlockedLevelIndex() + 1; levelIndex <= data.Game.Level; levelIndex++)
			{
				var levelInfo = new LevelInfo(levelIndex, 0, 0, levelIndex < data.Game.Level);
				GameDbController.Instance.UpdateLevelInfo(levelInfo, true);
			}
		}
	}
	
	/// <summary>
	/// On the start scene and not deferred, the award is shown in a dialog. Otherwise it is applied
	/// silently, marked JustNotify and pushed to the database as a string.
	/// </summary>
	private void GetDailyBonus(int dayIndex, bool forceLater = false)
	{
		new GetDailyBonusRequest(dayIndex,
		                         award => TaskManager.Instance.AddTask(new RunActionTask(() =>
		{
			if (Application.loadedLevelName == GUIStarter.StartSceneName && !forceLater)
			{
				AwardsService.ApplyAwardWithDialog(award, true, "dailyBonusPopupName");
			}
			else
			{
				AwardsService.ApplyAward(award, true);
				award.JustNotify = true;
				GameDbController.Instance.PushString(award.ToString());
			}
		})), null).Execute();
	}
	
	private void GetMoneyAuthBonus(int amount, bool forceLater = false)
	{
		var award = new AwardMeta("money", amount, true);
		
		TaskManager.Instance.AddTask(new RunActionTask(() =>
		{
			if (Application.loadedLevelName == GUIStarter.StartSceneName && !forceLater)
			{
				AwardsService.ApplyAwardWithDialog(award, true, "authorizationBonusPopupName");
			}
			else
			{
				GameDbController.Instance.PushString(award.ToString());
			}
		}));
	}
	
	private void ShowUpdateDialog(int updateType)
	{
		TaskManager.Instance.AddTask(new RunActionTask(()=>
		{
			// An updateType of 2 means Critical; any other positive value means Update.
			PopupCheckVersion.Show(updateType == 2 ? VersionType.Critical : VersionType.Update);
		}));
	}
	
	void OnSuccess(SyncData syncData)
	{
		// The user id is captured here, before the background task runs.
		var playerId = SocialNetwork.Get.UserId;
		
		UpdateGameState(syncData);
		
		if(syncData.Mail != null)
		{
			MailService.ActualMail = syncData.Mail;
		}
		
		TaskManager.Instance.AddTask(new AsyncTask(()=>
		{
			UpdateData(syncData, playerId);
		}, System.Threading.ThreadPriority.Normal), onComplete: (task) => 
		{
			if(syncData.UpdateRequired > 0)
			{
				ShowUpdateDialog(syncData.UpdateRequired);
			}
			if(syncData.Game != null && syncData.MobileAwardGold > 0)
			{
				// The deferral flags allow at most one award dialog. An update dialog defers both
				// awards; the gold award defers the daily bonus.
				GetMoneyAuthBonus(syncData.MobileAwardGold, syncData.UpdateRequired > 0);
			}
			
			if(syncData.Game != null && syncData.Game.DailyBonus > 0)
			{
				GetDailyBonus(syncData.Game.DailyBonus, syncData.MobileAwardGold > 0 || syncData.UpdateRequired > 0);
			}
			
			GameplaySettings.IsSocialGoldGained = true;

			OnSycnhronized();
		});
		
		// This is cleared as soon as the reply arrives, before the background merge finishes.
		NeedFullSycnhronisation = false;
		
		MoneyService.OnMoneyUpdated();
	}
}
