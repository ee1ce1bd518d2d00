/*
 * Keeps on screen only the map buttons near the camera. Level, bonus and lock positions are
 * bucketed into horizontal strips one view height tall. Update returns buttons outside the current
 * strip and its two neighbours to their pools, then fills those three strips from the pools.
 * UpdateData must run before Update spawns anything, because it loads the progress, sector, bonus
 * and avatar data that Init reads to set each new button's state; it also releases shown buttons
 * and works out LastPosition.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class MapViewController
{
	public MapViewController(List<Vector3> levelsPos, List<Vector3> bonusesPos, List<Vector3> locksPos, float viewHeight)
	{
		this._viewHeight = viewHeight;
		// Pools are pre-filled with 10 level buttons and 1 each of bonus and lock.
		this._levelsPull = new MapObjectPull("Prefabs/Map/Level", 10);
		this._bonusesPull = new MapObjectPull("Prefabs/Map/BonusLevel", 1);
		this._locksPull = new MapObjectPull("Prefabs/Map/Lock", 1);
		this._levelsPos = this.Fragmentation(levelsPos);
		this._bonusesPos = this.Fragmentation(bonusesPos);
		this._locksPos = this.Fragmentation(locksPos);
		this._visibleLevels = new List<MapButton>();
		this._visibleBonuses = new List<MapButton>();
		this._visibleLocks = new List<MapButton>();
		this._avatarData = new List<tk2dSpriteCollectionData>();
	}
	
	public void UpdateData()
	{
		this._infos = GameDbController.Instance.GetUnlockedLevelsInfos();
		this._sectors = GameMapMetaManager.Instance.Meta.Sectors;
		this._metas = GameMapMetaManager.Instance.Meta.BonusLevels;
		this._avatars = GameDbController.Instance.GetBestFriendsProgress();
		this._perfectLevelIds = LevelsService.GetPerfectLevelIds();
		this._lastLevel = GameplaySettings.LastPlayedLevel;
		// Using -1 defeats the unchanged-y shortcut, so the next Update rebuilds the visible
		// buttons.
		this._oldY = -1f;
		// A window around strip -100 keeps only buttons in strips -101 to -99. The rest go back to
		// the pools and are re-initialised with the fresh data on the next Update.
		this.RemoveInVisible(this._visibleLevels, -100, MapViewController.ItemType.Level);
		this.RemoveInVisible(this._visibleBonuses, -100, MapViewController.ItemType.Bonus);
		this.RemoveInVisible(this._visibleLocks, -100, MapViewController.ItemType.Lock);

		foreach (List<KeyValuePair<int, Vector3>> strip in this._levelsPos.Values)
		{
			// Keys are zero-based positions and level ids are one-based, hence Key + 1; if no
			// entry matches, LastPosition keeps its previous value.
			List<KeyValuePair<int, Vector3>> lastLevelPairs = strip.FindAll((KeyValuePair<int, Vector3> p) => p.Key + 1 == this._lastLevel);
			if (lastLevelPairs.Count != 0)
			{
				this.LastPosition = lastLevelPairs[0].Value.y;
			}
		}
		if (this._lastLevel > GameMapMetaManager.Instance.LastLevel)
		{
			List<KeyValuePair<int, Vector3>> lastStrip = null;
			foreach (List<KeyValuePair<int, Vector3>> strip in this._levelsPos.Values)
			{
				// Picks the strip whose first entry has the largest index, then takes that strip's
				// last entry, the highest index in it, as the position.
				if (lastStrip == null || strip[0].Key > lastStrip[0].Key)
				{
					lastStrip = strip;
				}
			}
			this.LastPosition = lastStrip[lastStrip.Count - 1].Value.y;
		}
	}
	
	public void Update(float y)
	{
		// Skips all work while the camera y is unchanged within 0.0001.
		if (Math.Abs(this._oldY - y) < 0.0001f)
		{
			this._oldY = y;
			return;
		}
		// E.g. a view height of 10 and y of 25 give strip ceil(2.5) = 3, so strips 2 to 4 are
		// kept.
		int currentStrip = Mathf.CeilToInt(y / this._viewHeight);
		this.RemoveInVisible(this._visibleLevels, currentStrip, MapViewController.ItemType.Level);
		this.RemoveInVisible(this._visibleBonuses, currentStrip, MapViewController.ItemType.Bonus);
		this.RemoveInVisible(this._visibleLocks, currentStrip, MapViewController.ItemType.Lock);
		for (int i = currentStrip - 1; i <= currentStrip + 1; i++)
		{
			if (this._levelsPos.Keys.Contains(i))
			{
				this.UpdateItems(y, this._levelsPos[i], this._visibleLevels, MapViewController.ItemType.Level);
			}
			if (this._bonusesPos.Keys.Contains(i))
			{
				this.UpdateItems(y, this._bonusesPos[i], this._visibleBonuses, MapViewController.ItemType.Bonus);
			}
			if (this._locksPos.Keys.Contains(i))
			{
				this.UpdateItems(y, this._locksPos[i], this._visibleLocks, MapViewController.ItemType.Lock);
			}
		}
		this._oldY = y;
	}
	
	public MapButton GetMapButtonByPos(Vector2 wordPos)
	{
		// Levels are tested before bonuses and locks, so where rectangles overlap the level wins.
		using (List<MapButton>.Enumerator levelEnumerator = this._visibleLevels.GetEnumerator())
		{
			while (levelEnumerator.MoveNext())
			{
				MapButton levelButton = levelEnumerator.Current;
				if (levelButton.Rect.Contains(wordPos))
				{
					return levelButton;
				}
			}
		}
		using (List<MapButton>.Enumerator bonusEnumerator = this._visibleBonuses.GetEnumerator())
		{
			while (bonusEnumerator.MoveNext())
			{
				MapButton bonusButton = bonusEnumerator.Current;
				if (bonusButton.Rect.Contains(wordPos))
				{
					return bonusButton;
				}
			}
		}
		using (List<MapButton>.Enumerator lockEnumerator = this._visibleLocks.GetEnumerator())
		{
			while (lockEnumerator.MoveNext())
			{
				MapButton lockButton = lockEnumerator.Current;
				if (lockButton.Rect.Contains(wordPos))
				{
					return lockButton;
				}
			}
		}
		return null;
	}
	
	private Dictionary<int, List<KeyValuePair<int, Vector3>>> Fragmentation(List<Vector3> positions)
	{
		Dictionary<int, List<KeyValuePair<int, Vector3>>> strips = new Dictionary<int, List<KeyValuePair<int, Vector3>>>();
		for (int i = 0; i < positions.Count; i++)
		{
			// Each entry keeps its index in the input list, which later becomes the button id as
			// index + 1.
			int strip = Mathf.CeilToInt(positions[i].y / this._viewHeight);
			if (!strips.Keys.Contains(strip))
			{
				strips.Add(strip, new List<KeyValuePair<int, Vector3>>());
			}
			strips[strip].Add(new KeyValuePair<int, Vector3>(i, positions[i]));
		}
		return strips;
	}
	
	private void UpdateItems(float y, List<KeyValuePair<int, Vector3>> pos, List<MapButton> items, MapViewController.ItemType type)
	{
		foreach (KeyValuePair<int, Vector3> pair in pos)
		{
			// Only positions with no button already showing that view id get a new one, so
			// repeated calls create no duplicates.
			MapButton mapButton = items.Find((MapButton btn) => btn.ViewId == pair.Key + 1);
			if (mapButton == null)
			{
				mapButton = this.Add(type);
				// Id and view id must be set before Init, because Init looks up data by Id.
				mapButton.ViewId = mapButton.Id = pair.Key + 1;
				mapButton.transform.position = pair.Value;
				this.Init(type, mapButton);
				items.Add(mapButton);
			}
		}
	}
	
	private MapButton Add(MapViewController.ItemType type)
	{
		switch (type)
		{
		case MapViewController.ItemType.Level:
			return this._levelsPull.Get();
		case MapViewController.ItemType.Bonus:
			return this._bonusesPull.Get();
		case MapViewController.ItemType.Lock:
			return this._locksPull.Get();
		default:
			return null;
		}
	}
	
	private void Init(MapViewController.ItemType type, MapButton btn)
	{
		switch (type)
		{
		case MapViewController.ItemType.Level:
			this.LevelUpdateView(btn as Level, this._infos.Find((LevelInfo i) => i.LevelId == btn.Id), this._perfectLevelIds, this._lastLevel);
			this.SetAvatar(btn as Level, this._avatars, this._lastLevel);
			break;
		case MapViewController.ItemType.Bonus:
			// Bonus and lock metadata are looked up by Id - 1, so those lists must follow the same
			// order as the bonus and lock positions.
			this.BonusUpdateView(btn as BonusLevel, this._infos, this._metas[btn.Id - 1], this._perfectLevelIds);
			break;
		case MapViewController.ItemType.Lock:
			this.LockUpdateView(btn as Lock, this._infos, this._sectors[btn.Id - 1]);
			break;
		}
	}
	
	private void Remove(MapViewController.ItemType type, MapButton item)
	{
		switch (type)
		{
		case MapViewController.ItemType.Level:
			this._levelsPull.Set(item);
			break;
		case MapViewController.ItemType.Bonus:
			this._bonusesPull.Set(item);
			break;
		case MapViewController.ItemType.Lock:
			this._locksPull.Set(item);
			break;
		}
	}
	
	private void RemoveInVisible(List<MapButton> visible, int index, MapViewController.ItemType type)
	{
		for (int i = 0; i < visible.Count; i++)
		{
			MapButton mapButton = visible[i];
			int strip = Mathf.CeilToInt(mapButton.transform.position.y / this._viewHeight);
			if (strip < index - 1 || strip > index + 1)
			{
				visible.Remove(mapButton);
				this.Remove(type, mapButton);
				// Steps back so the element that shifted into slot i after the removal is not
				// skipped.
				i--;
			}
		}
	}
	
	private void LevelUpdateView(Level item, LevelInfo info, List<int> perfectLevelIds, int lastLevel)
	{
		// Close when the level is not among the unlocked infos, Active when it is the last played
		// level, otherwise Open. Stars and the perfect flag are set only for unlocked levels.
		item.CurrentState = (info == null) ? MapButton.State.Close : ((lastLevel == item.Id) ? MapButton.State.Active : MapButton.State.Open);
		if (info == null)
		{
			return;
		}
		item.StarsCount = info.StarsCount;
		item.IsPerfect = perfectLevelIds.Contains(info.LevelId);
	}
	
	private void BonusUpdateView(BonusLevel item, List<LevelInfo> infos, BonusLevelMeta meta, List<int> perfectLevelIds)
	{
		LevelInfo nextLevelInfo = infos.Find((LevelInfo i) => i.LevelId == meta.AfterLevelId + 1);
		LevelInfo bonusInfo = infos.Find((LevelInfo i) => i.LevelId == meta.LevelId);
		// Close until the level after AfterLevelId is unlocked, Active while the bonus itself has
		// no info, and Open once it does.
		item.CurrentState = (nextLevelInfo == null) ? MapButton.State.Close : ((bonusInfo == null) ? MapButton.State.Active : MapButton.State.Open);
		item.LevelId = meta.LevelId;
		if (bonusInfo == null)
		{
			return;
		}
		item.StarsCount = bonusInfo.StarsCount;
		item.IsPerfect = perfectLevelIds.Contains(bonusInfo.LevelId);
	}
	
	private void LockUpdateView(Lock item, List<LevelInfo> infos, MapSectorMeta sector)
	{
		item.LockViewId = sector.EndSectorLockInfo.ViewId;
		LevelInfo lastLevelInfo = infos.Find((LevelInfo i) => i.LevelId == sector.LastLevelIndex);
		LevelInfo nextLevelInfo = infos.Find((LevelInfo i) => i.LevelId == sector.LastLevelIndex + 1);
		// Open once the level after the sector's last level is unlocked; before that, Active if
		// the sector's last level has at least one star, else Close.
		item.CurrentState = (nextLevelInfo != null) ? MapButton.State.Open : ((lastLevelInfo == null || lastLevelInfo.StarsCount == 0) ? MapButton.State.Close : MapButton.State.Active);
		item.LockId = sector.LastLevelIndex;
	}

	private void SetAvatar(Level item, Dictionary<int, KeyValuePair<LevelInfo, SocialUserInfo>> avatars, int lastLevel)
	{
		// On the last played level the current user's own photo takes priority. With no user id
		// the method returns here, so no friend avatar is shown either.
		if (lastLevel == item.Id)
		{
			string userId = SocialNetwork.Get.UserId;

			if (string.IsNullOrEmpty(userId))
			{
				return;
			}

			SocialUserInfo friendInfo = GameDbController.Instance.GetFriendInfo(userId);

			if (friendInfo != null)
			{
				item.SetAvatar(friendInfo.GetActualPhoto, this._avatarData);
				return;
			}
		}

		// Otherwise a friend's photo is shown if the best-friend progress map has an entry for
		// this level id.
		if (avatars.ContainsKey(item.Id))
		{
			item.SetAvatar(avatars[item.Id].Value.GetActualPhoto, this._avatarData);
		}
	}

	public  float LastPosition
	{
		get;
		private set;
	}
	
	private readonly float _viewHeight;
	
	private readonly MapObjectPull _levelsPull;
	
	private readonly MapObjectPull _bonusesPull;
	
	private readonly MapObjectPull _locksPull;
	
	private readonly Dictionary<int, List<KeyValuePair<int, Vector3>>> _levelsPos;
	
	private readonly Dictionary<int, List<KeyValuePair<int, Vector3>>> _bonusesPos;
	
	private readonly Dictionary<int, List<KeyValuePair<int, Vector3>>> _locksPos;
	
	private readonly List<MapButton> _visibleLevels;
	
	private readonly List<MapButton> _visibleBonuses;
	
	private readonly List<MapButton> _visibleLocks;
	
	private List<LevelInfo> _infos;
	
	private List<MapSectorMeta> _sectors;
	
	private List<BonusLevelMeta> _metas;
	
	private List<int> _perfectLevelIds;
	
	private List<tk2dSpriteCollectionData> _avatarData;
	
	private Dictionary<int, KeyValuePair<LevelInfo, SocialUserInfo>> _avatars;
	
	private int _lastLevel;
	
	private float _oldY;
	
	private enum ItemType
	{
		Level,
		Bonus,
		Lock
	}
}
