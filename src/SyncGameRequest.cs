/*
 * Builds and sends one synchronisation POST to RemoteSettings.SyncURL. Callers fill in money,
 * lives, levels, inventory and friend ids through the Set methods before Execute, because
 * MakeRequest reads the fields only when the form is built. Sections left unset are omitted from
 * the form. The queued WWWRequestTask delivers the reply to OnComplete, which turns it into
 * SyncData. OnComplete then saves the server version in PlayerPrefs, so the next request sends it
 * back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SyncGameRequest : IRemoteRequest
{
	/// <summary>
	/// A value of -1 means "not set": MakeRequest sends money only when _money &gt;= 0 and lives
	/// only when _lifes &gt;= 0.
	/// </summary>
	private int _money = -1;
	private int _moneyDelta = -1;
	private int _lifes = -1;
	private int _lifesMax = -1;
	private bool _forceLifesSync = false;
	private List<LevelInfo> _levels;
	private int _maxUnlockedLevel;
	private int _sector;
	private List<SyncInventoryInfo> _inventory;
	private int _timeToLifesFullRestore;
	private string[] _appFriends = null;
	private bool _requestGameState = false;

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so the first request on a device sends
	/// version 0.
	/// </summary>
	public const string SyncRequestVersionKey = "SyncRequestVersionKey";
	public Action<SyncData> _onSuccess;
	public Action<string> _onError;

	public SyncGameRequest(bool requestGameState, Action<SyncData> onSuccess, Action<string> onError = null)
	{
		_requestGameState = requestGameState;
		_onSuccess = onSuccess;
		_onError = onError;
	}

	public void Execute()
	{
		var form = new RequestParams();
		MakeRequest(form);
		var task = new WWWRequestTask(RemoteSettings.SyncURL, form, OnComplete);
		TaskManager.Instance.AddTask(task);
	}

	/// <summary>
	/// An error response goes to _onError with its error code. A parse failure, or an exception
	/// thrown by _onSuccess itself, is also reported through _onError. With no error callback,
	/// failures are silent.
	/// </summary>
	private void OnComplete(string result)
	{
		DebugUtils.Log("Sync server response : " + result, DebugLevel.Debug);

		if (RequestHelper.IsErrorResponse(result))
		{
			if(_onError != null)
			{
				_onError("Sync error: " + RequestHelper.GetResponseErrorCode(result) + " \n\n Response: " + result);
			}
			return;
		}

		try
		{
			var data = new SyncData(JSON.JsonDecode(result));
			// The version is stored before _onSuccess runs, so it is kept even if the callback
			// throws.
			PlayerPrefs.SetInt(SyncRequestVersionKey, data.Version);

			if(_onSuccess != null)
			{
				_onSuccess(data);
			}
		}
		catch (Exception e)
		{
			if(_onError != null)
			{
				_onError("Sync exception: " + e + " \n\n Response: " + result);
			}
		}
	}

	public void SetLevels(List<LevelInfo> levels, int maxUnlockedLevel, int sector)
	{
		_levels = levels;
		_maxUnlockedLevel = maxUnlockedLevel;
		_sector = sector;
	}

	public void SetInventory(List<SyncInventoryInfo> inventory)
	{
		_inventory = inventory;
	}

	/// <summary>
	/// The server receives both the absolute value and the change: money 150 with 100 last synced
	/// sends value 150 and delta 50.
	/// </summary>
	public void SetMoney(int money, int lastSyncedMoney)
	{
		_money = money;
		_moneyDelta = money - lastSyncedMoney;
	}

	public void SetLifes(int lifes, double timeToFullRestore, int maxLifes, bool forceLifesSync)
	{
		_lifes = lifes;
		_lifesMax = maxLifes;
		// The cast truncates, so 59.9 seconds is sent as 59.
		_timeToLifesFullRestore = (int)timeToFullRestore;
		_forceLifesSync = forceLifesSync;
	}

	/// <summary>
	/// A null array throws on appFriends.Length before assignment; the exception is logged and
	/// _appFriends keeps its previous value.
	/// </summary>
	public void SetAppFriends(string[] appFriends)
	{
		try
		{
			_appFriends = new string[appFriends.Length];
			for (int i = 0; i < appFriends.Length; i++)
			{
				_appFriends[i] = appFriends[i];
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
	}

	public void MakeRequest(RequestParams form)
	{
		PostRequestBuilder.AddGeneralParamsToForm(form, "Synchronization", "synchronize");

		PostRequestBuilder.AddAppVersionToForm(form);
		PostRequestBuilder.AddParamToForm(form, "getFullData", _requestGameState ? 1 : 0);
		PostRequestBuilder.AddParamToForm(form, "version", PlayerPrefs.GetInt(SyncRequestVersionKey));
		PostRequestBuilder.AddParamToForm(form, "device_id", SystemInfo.deviceUniqueIdentifier);
		// This is the whole seconds since the Unix epoch in UTC.
		PostRequestBuilder.AddParamToForm(form, "timestamp", ((int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds).ToString());

		if(_money >= 0)
		{
			form.AddField(PostRequestBuilder.CreateDeepKey("value", "money"), _money);
			form.AddField(PostRequestBuilder.CreateDeepKey("delta", "money"), _moneyDelta);
		}

		if(_lifes >= 0)
		{
			form.AddField(PostRequestBuilder.CreateDeepKey("current", "life"), _lifes);
			form.AddField(PostRequestBuilder.CreateDeepKey("timeToRecover", "life"), _timeToLifesFullRestore);
			form.AddField(PostRequestBuilder.CreateDeepKey("max", "life"), _lifesMax);
			form.AddField(PostRequestBuilder.CreateDeepKey("lifeExtra", "life"), _forceLifesSync ? 1 : 0);
		}

		if(_levels != null)
		{
			PostRequestBuilder.AddParamToForm(form, "level", _maxUnlockedLevel);

			// Sector is sent only when positive; level is sent whenever levels were set, even as
			// an empty list.
			if (_sector > 0)
			{
				PostRequestBuilder.AddParamToForm(form, "sector", _sector);
			}

			var levelsRecords = new Dictionary<string, int[]>();
			var bonusLevelsRecords = new Dictionary<string, int[]>();

			// Levels are split by IsBonus and keyed by LevelId as [Score, StarsCount]; a repeated
			// LevelId in one group makes Dictionary.Add throw.
			_levels.ForEach(info =>
			{
				Dictionary<string, int[]> records = info.IsBonus ? bonusLevelsRecords : levelsRecords;
				var values = new[] {info.Score, info.StarsCount};
				records.Add(info.LevelId.ToString(), values);
			});
			PostRequestBuilder.AddDictionaryToForm(form, levelsRecords, "levels");
			PostRequestBuilder.AddDictionaryToForm(form, bonusLevelsRecords, "bonusLevels");
		}

		if(_inventory != null)
		{
			var bonuses = new Dictionary<string, int[]>();
			var boosters = new Dictionary<string, int[]>();

			_inventory.ForEach(info =>
			                   {
				// Items with no change since the last sync are left out, and items in neither
				// AllBonuses nor AllBoosters are dropped.
				if(info.DeltaAmount != 0)
				{
					var dict = InventoryItems.AllBonuses.Contains(info.ItemId) ? bonuses : (InventoryItems.AllBoosters.Contains(info.ItemId) ? boosters : null);

					if(dict != null)
					{
						var values = new[] {info.Amount, info.DeltaAmount};
						// The key is only the last character of ItemId, so two items in one group
						// ending in the same character would collide and throw.
						dict.Add(info.ItemId.Substring(info.ItemId.Length - 1, 1), values);
					}
				}
			});

			PostRequestBuilder.AddDictionaryToForm(form, bonuses, "bonuses");
			PostRequestBuilder.AddDictionaryToForm(form, boosters, "boosters");
		}

		// friendIds is added only for a non-empty list.
		if(_appFriends != null && _appFriends.Length > 0)
		{
			PostRequestBuilder.AddArrayToForm(form, _appFriends, "friendIds");
		}

		PostRequestBuilder.AddSigKeyToForm(form);
	}
}
