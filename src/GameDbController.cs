/*
 * Keeps the game's persistent state in one SQLite file, reached through a DbAccess connection held
 * by a lazily created singleton: app flags, collection items and build counts, inventory, own and
 * friends' level progress, friend profiles, money, purchases awaiting validation, player settings,
 * a string queue and unsynced events. The private constructor opens the database, ensures the
 * version table, clears or migrates the schema when the stored version differs, and only then
 * creates the remaining tables. Queries are assembled as strings, with text values passed through
 * Escape before being quoted, and readers are closed as soon as they are consumed. Most setters
 * read first and then choose between insert and update, the Add helpers build read-modify-write
 * steps on those setters, and batch updates wrap their loops in a transaction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using UnityEngine;

public class GameDbController
{
	#region Shared db tables

	/// <summary>
	/// Column names for AppFlags; a flag counts as set when at least one row holds its text.
	/// </summary>
	public static class AppFlagsTableFields
	{
		public static string Flag = "flag";
	}

	public const string AppFlagsTableName = "AppFlags";

	/// <summary>
	/// One non-null text column with no key or uniqueness declared here, so keeping one row per
	/// flag is left to SetAppFlag.
	/// </summary>
	protected void InitAppFlagsTable()
	{
		_db.SafeCreateTable(AppFlagsTableName,
			new[] {AppFlagsTableFields.Flag},
			new[] {DbTypes.Text + Restrictions.NotNull});
	}

	/// <summary>
	/// Counts rows whose flag equals the escaped name; any count above zero means set, so extra
	/// copies of a flag still read as true.
	/// </summary>
	public bool IsAppFlagSet(string flag)
	{
		var count = _db.RecordsCount(AppFlagsTableName,
			string.Format("{0}='{1}'", AppFlagsTableFields.Flag, Escape(flag)));
		return count > 0;
	}

	/// <summary>
	/// The existence check makes repeated calls harmless: a second SetAppFlag with the same flag
	/// finds count 1 and writes nothing.
	/// </summary>
	public void SetAppFlag(string flag, bool saveInClouds = true)
	{
		if (IsAppFlagSet(flag))
		{
			return;
		}

		_db.InsertInto(AppFlagsTableName, new[] {flag});
	}

	#endregion

	#region collections

	/// <summary>
	/// Column names for Collections, which holds one build counter per collection id.
	/// </summary>
	public static class CollectionsTableFields
	{
		public static string CollectionId = "collectionId";
		public static string BuildesCount = "buildesCount";
	}

	public const string CollectionsTableName = "Collections";

	/// <summary>
	/// Column names for CollectionsItems: a per-item amount and a 0/1 collectShowed flag.
	/// </summary>
	public static class CollectionsItemsTableFields
	{
		public static string ItemId = "itemId";
		public static string Amount = "amount";
		public static string CollectShowed = "collectShowed";
	}

	public const string CollectionsItemsTableName = "CollectionsItems";

	/// <summary>
	/// Ids are text and both counters are integers defaulting to zero. Called from InitTables,
	/// which runs at construction and again after ReinitDB and ClearProgress.
	/// </summary>
	protected void InitCollectionsTables()
	{
		_db.SafeCreateTable(CollectionsTableName,
			new[] {CollectionsTableFields.CollectionId, CollectionsTableFields.BuildesCount},
			new[] {DbTypes.Text + Restrictions.NotNull, DbTypes.Integer + Restrictions.NotNullWithDefaultZero});
		_db.SafeCreateTable(CollectionsItemsTableName,
			new[] {CollectionsItemsTableFields.ItemId, CollectionsItemsTableFields.Amount, CollectionsItemsTableFields.CollectShowed},
			new[]
			{
				DbTypes.Text + Restrictions.NotNull, DbTypes.Integer + Restrictions.NotNullWithDefaultZero,
				DbTypes.Integer + Restrictions.NotNullWithDefaultZero
			});
	}

	/// <summary>
	/// Upsert by item id: a probe read decides between insert and update, and the reader is closed
	/// before writing so the select is not left open during the write. Both branches write
	/// collectShowed, so the caller's value (default false) replaces whatever was stored.
	/// </summary>
	public void SetAmountInCollection(string itemId, int amount, bool collectShowed = false)
	{
		var reader = _db.SelectWhere(CollectionsItemsTableName,
			string.Format("{0}='{1}'", CollectionsItemsTableFields.ItemId, Escape(itemId)));
		var recordExists = reader.Read();
		reader.Close();
		if (!recordExists)
		{
			_db.InsertInto(CollectionsItemsTableName,
				new[] { itemId, amount.ToString(), collectShowed ? "1" : "0" });
		}
		else
		{
			_db.Update(CollectionsItemsTableName, new[] { CollectionsItemsTableFields.Amount, CollectionsItemsTableFields.CollectShowed },
				new[] {amount.ToString(), collectShowed ? "1" : "0" },
				string.Format("{0}='{1}'", CollectionsItemsTableFields.ItemId, Escape(itemId)));
		}
	}

	/// <summary>
	/// Read-modify-write on the stored amount. Example: stored 2 plus count 3 writes and returns 5;
	/// a missing item starts from 0, so the same call yields 3. Because collectShowed defaults to
	/// false, adding to an item marks it unshown again unless true is passed.
	/// </summary>
	public int AddToCollection(string itemId, int count, bool collectShowed = false)
	{
		int amount = ItemCountInCollection(itemId);
		amount = amount + count;
		SetAmountInCollection(itemId, amount,collectShowed);
		return amount;
	}

	public int ItemCountInCollection(string itemId)
	{
		// Missing items count as 0 because GetCollectionItem falls back to amount 0.
		return GetCollectionItem(itemId).Amount;
	}

	/// <summary>
	/// Counts items whose collectShowed column is 0. The DBNull check keeps the default 0 if the
	/// count comes back null.
	/// </summary>
	public int UnshowedCollectionItemsCount()
	{
		int count = 0;
		var query = string.Format("SELECT COUNT(*) FROM {0} WHERE {1} = '{2}'", CollectionsItemsTableName,
			CollectionsItemsTableFields.CollectShowed, "0");
		var reader = _db.ExecuteQuery(query);
		if (reader.Read() && !(reader.GetValue(0) is System.DBNull))
		{
			count = reader.GetInt32(0);
		}
		reader.Close();
		return count;
	}

	/// <summary>
	/// Reads amount and flag for one item. When no row exists it returns amount 0 with
	/// collectShowed true, so a missing item reads as already shown.
	/// </summary>
	public CollectionItemInfo GetCollectionItem(string itemId)
	{
		var reader = _db.SelectWhere(CollectionsItemsTableName,
			string.Format("{0}='{1}'", CollectionsItemsTableFields.ItemId, Escape(itemId)),
			new[] { CollectionsItemsTableFields.Amount, CollectionsItemsTableFields.CollectShowed });
		var amount = 0;
		var collectShowed = true;
		if (reader.Read())
		{
			amount = reader.GetInt32(0);
			collectShowed = reader.GetInt32(1)!=0;
		}
		reader.Close();
		return new CollectionItemInfo(itemId, amount, collectShowed);
	}

	/// <summary>
	/// Returns the stored build counter, or 0 when the collection has no row.
	/// </summary>
	public int GetCollectionBuildsCount(string collectionId)
	{
		var reader = _db.SelectWhere(CollectionsTableName,
			string.Format("{0}='{1}'", CollectionsTableFields.CollectionId, Escape(collectionId)),
			new[] { CollectionsTableFields.BuildesCount });
		var amount = 0;
		if (reader.Read())
		{
			amount = reader.GetInt32(0);
		}
		reader.Close();
		return amount;
	}

	/// <summary>
	/// Same probe-then-insert-or-update pattern as SetAmountInCollection, keyed by collection id;
	/// only the counter column is updated.
	/// </summary>
	public void SetCollectionBuildsCount(string collectionId, int amount)
	{
		var reader = _db.SelectWhere(CollectionsTableName,
			string.Format("{0}='{1}'", CollectionsTableFields.CollectionId, Escape(collectionId)));
		var recordExists = reader.Read();
		reader.Close();
		if (!recordExists)
		{
			_db.InsertInto(CollectionsTableName,
				new[] {collectionId, amount.ToString()});
		}
		else
		{
			_db.Update(CollectionsTableName, new []{CollectionsTableFields.BuildesCount},
				new [] {amount.ToString()},
				string.Format("{0}='{1}'", CollectionsTableFields.CollectionId, Escape(collectionId)));
		}
	}

	/// <summary>
	/// Adds amount (default 1) to the stored counter and returns the new total. For example, stored
	/// 4 plus 1 writes and returns 5, and a new collection yields 1.
	/// </summary>
	public int AddCollectionBuildsCount(string collectionId, int amount=1)
	{
		int amountInBase = GetCollectionBuildsCount(collectionId);
		amountInBase = amountInBase + amount;
		SetCollectionBuildsCount(collectionId, amountInBase);
		return amountInBase;
	}

	#endregion

	#region Common

	/// <summary>
	/// Schema version written into new databases and compared with the stored one at construction;
	/// a mismatch sends the database through UpdateDataBaseToCurrentVersion.
	/// </summary>
	public const int CurrentDatabaseVersion = 0x1;
	public const string DataBaseName = "Buttons.sqdb";
	public const string VersionTableName = "Version";

	public static class VersionTableFields
	{
		public static string Version = "version";
	}

	/// <summary>
	/// Connection shared by every method; CloseAll sets it to null.
	/// </summary>
	private DbAccess _db;

	private static GameDbController _instance;

	/// <summary>
	/// Created on first access. CloseAll resets the field to null, so the next access constructs a
	/// new controller and reruns the whole open-and-init sequence.
	/// </summary>
	public static GameDbController Instance
	{
		get { return _instance ?? (_instance = new GameDbController()); }
	}

	/// <summary>
	/// Order matters: the version table must exist before DBVersion reads it, and the version step
	/// runs before InitTables so table creation happens on the cleared or migrated database.
	/// </summary>
	private GameDbController()
	{
		_db = new DbAccess();
		_db.OpenDB(DataBaseName);

		InitVersionTable();

		UpdateDataBaseToCurrentVersion();

		InitTables();
	}

	/// <summary>
	/// Doubles single quotes so a value can sit inside a '...' SQL literal: it's becomes it''s.
	/// Null stays null, which string.Format then renders as an empty string.
	/// </summary>
	private static string Escape(string value)
	{
		return value == null ? null : value.Replace("'", "''");
	}

	/// <summary>
	/// In debug build clear and init new db
	/// In release build update current db to new version
	/// </summary>
	void UpdateDataBaseToCurrentVersion()
	{
		// Returns at once when the stored version equals CurrentDatabaseVersion. A fresh database
		// is stamped with the current version by InitVersionTable, so it takes this path.
		var dbVersion = DBVersion();
		if (CurrentDatabaseVersion == dbVersion)
		{
			return ;
		}

		// Debug builds discard data instead of migrating, then stamp the current version so the
		// clear does not repeat on the next start.
		if (UnityEngine.Debug.isDebugBuild)
		{
			GameDBUpdateHelper.ClearDBDebug(_db);

			// The null condition is used on the Version table, which InitVersionTable fills with
			// one row only when it is empty.
			_db.Update(VersionTableName,new[] {VersionTableFields.Version},new[] {CurrentDatabaseVersion.ToString()},null);
		}
		else
		{
			// Release builds hand the old version to the migration helper; the version row is not
			// rewritten here.
			GameDBUpdateHelper.UpdateDBScheme(dbVersion, _db);
		}
	}

	/// <summary>
	/// Reinitialize DB.
	/// </summary>
	/// <param name="low">If true - Player data is kept while levels, inventory progress and cash are reset.
	/// Else Player data is reset too.</param>
	public void ReinitDB(bool low)
	{
		if (!low)
		{
			_db.Execute("DROP TABLE IF EXISTS " + PlayerTableName);
		}
		// Version is never dropped, so the stored schema version survives a reset.
		_db.Execute("DROP TABLE IF EXISTS " + LevelsTableName);
		_db.Execute("DROP TABLE IF EXISTS " + FriendsProgressTableName);
		_db.Execute("DROP TABLE IF EXISTS " + FriendsInfoTableName);
		_db.Execute("DROP TABLE IF EXISTS " + InventoryTableName);
		_db.Execute("DROP TABLE IF EXISTS " + UnsyncedEventsTableName);
		_db.Execute("DROP TABLE IF EXISTS " + AppFlagsTableName);
		_db.Execute("DROP TABLE IF EXISTS " + StringQueueTableName);
		_db.Execute("DROP TABLE IF EXISTS " + MoneyTableName);
		_db.Execute("DROP TABLE IF EXISTS " + InapsTableName);
		_db.Execute("DROP TABLE IF EXISTS " + CollectionsTableName);
		_db.Execute("DROP TABLE IF EXISTS " + CollectionsItemsTableName);
		// InitTables recreates the dropped tables and reseeds the default rows: level 1, money
		// 30/30 and, when Player was dropped, the 1/1/1/1 player row.
		InitTables();
	}

	/// <summary>
	/// Clears progress without complete reset
	/// </summary>
	public void ClearProgress()
	{
		// Unlike ReinitDB, keeps Player, AppFlags, StringQueue, UnsyncedEvents and Inaps, so
		// settings, flags, queued strings, pending events and unvalidated purchases survive.
		_db.Execute("DROP TABLE IF EXISTS " + LevelsTableName);
		_db.Execute("DROP TABLE IF EXISTS " + FriendsProgressTableName);
		_db.Execute("DROP TABLE IF EXISTS " + FriendsInfoTableName);
		_db.Execute("DROP TABLE IF EXISTS " + InventoryTableName);
		_db.Execute("DROP TABLE IF EXISTS " + CollectionsTableName);
		_db.Execute("DROP TABLE IF EXISTS " + CollectionsItemsTableName);
		_db.Execute("DROP TABLE IF EXISTS " + MoneyTableName);
		// Recreates the dropped tables and reseeds the level 1 row and 30/30 money.
		InitTables();
	}

	/// <summary>
	/// Creates the single-column version table and, when it is empty, inserts
	/// CurrentDatabaseVersion as the database's version.
	/// </summary>
	void InitVersionTable()
	{
		_db.SafeCreateTable(VersionTableName,
			new[] {VersionTableFields.Version},
			new[] {DbTypes.Int + Restrictions.NotNull});

		if (_db.RecordsCount(VersionTableName) <= 0)
		{
			_db.InsertInto(VersionTableName, new[] {CurrentDatabaseVersion.ToString()});
		}
	}

	/// <summary>
	/// Creates every non-version table; the Player, Levels and Money initialisers also seed a
	/// default row when their table is empty. InitMoneyTables creates Inaps too, which has no
	/// initialiser of its own.
	/// </summary>
	void InitTables()
	{
		InitPlayerTable();
		InitLevelsTable();
		InitFriendsTables();
		InitInventoryTable();
		InitAppFlagsTable();
		InitStringQueueTable();
		InitMoneyTables();
		InitUnsyncedEventsTable();
		InitCollectionsTables();
	}

	/// <summary>
	/// Closes through CloseSqlConnection but keeps _db and the singleton in place.
	/// </summary>
	public void Close()
	{
		_db.CloseSqlConnection();
	}

	/// <summary>
	/// Closes all connections and drops both references, so the next Instance access reopens the
	/// database.
	/// </summary>
	public void CloseAll()
	{
		_db.CloseSqlConnections();
		_db = null;
		_instance = null;
	}

	/// <summary>
	/// Reads column 0 of the first Version row; 1 is returned when the table is empty.
	/// </summary>
	public int DBVersion()
	{
		var reader = _db.ReadFullTable(VersionTableName);
		var version = 1;
		if (reader.Read())
		{
			version = reader.GetInt32(0);
		}
		reader.Close();
		return version;
	}

	#endregion

	#region Friends progress

	public const string FriendsProgressTableName = "FriendsProgress";
	public const string FriendsInfoTableName = "FriendsInfo";

	/// <summary>
	/// Column names for FriendsProgress. The id column is firendId, and the raw SQL in
	/// GetBestResultsByFriends uses that spelling literally.
	/// </summary>
	public static class FriendsProgressTableFields
	{
		public static string FirendId = "firendId";
		public static string LevelId = "levelId";
		public static string Score = "score";
		public static string StarsCount = "starsCount";
	}

	/// <summary>
	/// Shares the id column name with FriendsProgress. Profile columns are stored in this order:
	/// id, first name, last name, small photo, big photo.
	/// </summary>
	public static class FriendsInfoTableFields
	{
		public static string FirendId = FriendsProgressTableFields.FirendId;
		public static string FirstName = "firstName";
		public static string LastName = "lastName";
		public static string PhotoUrl = "photoSmall";
		public static string PhotoBigUrl = "photoBigSmall";
	}

	/// <summary>
	/// The unique indexes make the INSERT OR REPLACE statements in UpdateFriendLevelInfo and
	/// UpdateFriendInfo replace a friend's existing row instead of adding another. IF NOT EXISTS
	/// lets the call repeat on every init.
	/// </summary>
	void CreateFriendsProgressTableIndex()
	{
		_db.Execute(string.Format("CREATE UNIQUE INDEX IF NOT EXISTS friend_level ON {0} ({1}, {2})", FriendsProgressTableName, FriendsProgressTableFields.LevelId, FriendsProgressTableFields.FirendId));
		_db.Execute(string.Format("CREATE UNIQUE INDEX IF NOT EXISTS firend_id_index ON {0} ({1})", FriendsInfoTableName, FriendsInfoTableFields.FirendId));
	}

	protected void InitFriendsTables()
	{
		_db.SafeCreateTable(
			FriendsProgressTableName,
			new[]
			{
				FriendsProgressTableFields.FirendId
				, FriendsProgressTableFields.LevelId
				, FriendsProgressTableFields.Score
				, FriendsProgressTableFields.StarsCount
			},
			new[]
			{
				DbTypes.Text + Restrictions.NotNull
				, DbTypes.Int + Restrictions.NotNull
				, DbTypes.Int + Restrictions.NotNull
				, DbTypes.Int + Restrictions.NotNull
			}
		);

		_db.SafeCreateTable(
			FriendsInfoTableName,
			new[]
			{
				FriendsInfoTableFields.FirendId
				, FriendsInfoTableFields.FirstName
				, FriendsInfoTableFields.LastName
				, FriendsInfoTableFields.PhotoUrl
				, FriendsInfoTableFields.PhotoBigUrl
			},
			new[]
			{
				DbTypes.Text + Restrictions.NotNull
				, DbTypes.Text + Restrictions.NotNull
				, DbTypes.Text + Restrictions.NotNull
				, DbTypes.Text + Restrictions.NotNull
				, DbTypes.Text + Restrictions.NotNull
			}
		);


		// Creating a unique index fails on data that already breaks uniqueness, such as two rows
		// for one friend and level. The handler then empties both friend tables and retries; a
		// second failure is not caught and propagates out of InitFriendsTables.
		try
		{
			CreateFriendsProgressTableIndex();
		}
		catch (SqliteException e)
		{
			UnityEngine.Debug.LogError("SQLITE: Can't create index in FriendsProgress table " + e);
			//index cannot be created - clear tables and recreate index
			_db.Execute(string.Format("DELETE FROM {0};", FriendsProgressTableName));
			_db.Execute(string.Format("DELETE FROM {0};", FriendsInfoTableName));
			CreateFriendsProgressTableIndex();
		}
	}

	/// <summary>
	/// Looks up one friend's row for a level, taking score and stars from columns 2 and 3, or
	/// returns null when absent. Friend infos carry false, false and 0 for the remaining LevelInfo
	/// fields.
	/// </summary>
	public LevelInfo GetFriendLevelInfo(string friendId, int levelId)
	{
		var reader = _db.SelectAllWhere(FriendsProgressTableName, string.Format("{0}='{1}' AND {2}='{3}'", FriendsProgressTableFields.FirendId, Escape(friendId), FriendsProgressTableFields.LevelId, levelId));
		LevelInfo info = !reader.Read() ? null : new LevelInfo(levelId, reader.GetInt32(2), reader.GetInt32(3), false, false, 0);
		reader.Close();
		return info;
	}

	/// <summary>
	/// All levels of one friend, with the level id from column 1; the list is empty when the friend
	/// has none.
	/// </summary>
	public List<LevelInfo> GetFriendLevelInfos(string friendId)
	{
		var result = new List<LevelInfo>();
		var reader = _db.SelectAllWhere(FriendsProgressTableName, string.Format("{0}='{1}'", FriendsProgressTableFields.FirendId, Escape(friendId)));
		while (reader.Read())
		{
			result.Add(new LevelInfo(reader.GetInt32(1), reader.GetInt32(2), reader.GetInt32(3), false, false, 0));
		}
		reader.Close();
		return result;
	}

	/// <summary>
	/// Groups every progress row by friend id, creating each list on that friend's first row.
	/// </summary>
	public Dictionary<string, List<LevelInfo>> GetAllFriendLevelInfos()
	{
		var result = new Dictionary<string, List<LevelInfo>>();
		var reader = _db.ReadFullTable(FriendsProgressTableName);
		while (reader.Read())
		{
			string friendId = reader.GetString(0);
			var info = new LevelInfo(reader.GetInt32(1), reader.GetInt32(2), reader.GetInt32(3), false, false, 0);
			if (!result.ContainsKey(friendId))
			{
				result.Add(friendId, new List<LevelInfo>());
			}

			result[friendId].Add(info);
		}
		reader.Close();
		return result;
	}

	/// <summary>
	/// Top rows for a level by descending score, at most limit (default 100), keyed by friend id.
	/// The friend_level unique index allows one row per friend and level, so once that index exists
	/// Add meets no duplicate key.
	/// </summary>
	public Dictionary<string, LevelInfo> GetFriendsLevelInfos(int levelId, int limit = 100)
	{
		var result = new Dictionary<string, LevelInfo>();

		string query = string.Format("SELECT * FROM {0} WHERE {1}='{2}' ORDER BY {3} DESC LIMIT {4};",
			FriendsProgressTableName, FriendsProgressTableFields.LevelId, levelId, FriendsProgressTableFields.Score, limit);
		var reader = _db.ExecuteQuery(query);
		while (reader.Read())
		{
			result.Add(reader.GetString(0), new LevelInfo(levelId, reader.GetInt32(2), reader.GetInt32(3), false, false, 0));
		}
		reader.Close();
		return result;
	}

	/// <summary>
	/// Pairs each friend from GetFriendsLevelInfos with its profile. Friends without a FriendsInfo
	/// row are left out, so the result can be shorter than limit.
	/// </summary>
	public List<KeyValuePair<LevelInfo, SocialUserInfo>> GetFriendsLevelInfosWithProfiles(int levelId, int limit = 100)
	{
		var result = new List<KeyValuePair<LevelInfo, SocialUserInfo>>();
		var friendsLevelInfo = GetFriendsLevelInfos(levelId, limit);
		foreach (var id in friendsLevelInfo.Keys)
		{
			var friendsInfo = GetFriendInfo(id);
			if (null != friendsInfo)
			{
				result.Add(new KeyValuePair<LevelInfo, SocialUserInfo>(friendsLevelInfo[id], friendsInfo));
			}
		}

		return result;
	}

	/// <summary>
	/// Highest level id stored for a friend. MAX over no rows yields one NULL row, which IsDBNull
	/// turns into 0.
	/// </summary>
	public int GetFriendMaxFinishedLevel(string friendId)
	{
		var query =
			string.Format("SELECT MAX({0}) as \"max_level\" FROM {1} WHERE {2}='{3}'", FriendsProgressTableFields.LevelId,
				FriendsProgressTableName, FriendsProgressTableFields.FirendId, Escape(friendId));
		var reader = _db.ExecuteQuery(query);
		int maxLevel = !reader.Read() ? 0 : (reader.IsDBNull(0) ? 0 : reader.GetInt32(0));
		reader.Close();
		return maxLevel;
	}

	/// <summary>
	/// Best friend score per level. The SQL already groups by level, so each level normally arrives
	/// once, and the ContainsKey branch keeps the higher score only if a level repeats. Stars are
	/// fixed at 3 and not read from the table.
	/// </summary>
	public Dictionary<int, LevelInfo> GetBestFriendsResults()
	{
		var result = new Dictionary<int, LevelInfo>();

		const string query = "SELECT levelId, MAX(score) as score FROM FriendsProgress GROUP BY LevelId ORDER BY LevelId;";
		var reader = _db.ExecuteQuery(query);
		while (reader.Read())
		{
			var levelInfo = new LevelInfo(
				reader.GetInt32(0)
				, reader.GetInt32(1)
				, 3
				, false
				, false
				, 0
				);
			if (result.ContainsKey(levelInfo.LevelId))
			{
				if (levelInfo.Score > result[levelInfo.LevelId].Score)
				{
					result[levelInfo.LevelId] = levelInfo;
				}
			}
			else
			{
				result.Add(levelInfo.LevelId, levelInfo);
			}
		}
		reader.Close();

		return result;
	}

	public Dictionary<string, LevelInfo> GetBestResultsByFriends()
	{
		var result = new Dictionary<string, LevelInfo>();

		// Keyed by friend id, one entry per friend. For each friend SQLite picks the highest
		// levelId below 10000, and with a single MAX aggregate it takes the bare score and
		// starsCount from that same row. Example: rows at levels 7 and 9 give level 9 with level
		// 9's score.
		const string query = "SELECT firendId, MAX(levelID) as levelId, score, starsCount FROM FriendsProgress WHERE levelId<10000 GROUP BY firendId";
		var reader = _db.ExecuteQuery(query);
		while (reader.Read())
		{
			string firendId = reader.GetString(0);
			var levelInfo = new LevelInfo(
				reader.GetInt32(1)
				, reader.GetInt32(2)
				, reader.GetInt32(3)
				, false
				, false
				, 0
				);
			result.Add(firendId, levelInfo);
		}
		reader.Close();

		return result;
	}

	/// <summary>
	/// Maps each level id to a friend whose furthest level it is, taking each friend's furthest
	/// level from GetBestResultsByFriends. Only friends with both a profile and progress appear.
	/// Example: A and B both furthest at level 12 with 500 and 700 points gives level 12 to B. On
	/// equal scores, the friend seen first in GetAllFriendsInfos stays.
	/// </summary>
	public Dictionary<int, KeyValuePair<LevelInfo, SocialUserInfo>> GetBestFriendsProgress()
	{
		var result = new Dictionary<int, KeyValuePair<LevelInfo, SocialUserInfo>>();
		var bestLevelsInfos = GetBestResultsByFriends();
		var friendsInfos = GetAllFriendsInfos();

		foreach (var info in friendsInfos)
		{
			if (bestLevelsInfos.ContainsKey(info.Id))
			{
				var levelInfo = bestLevelsInfos[info.Id];
				if (result.ContainsKey(levelInfo.LevelId))
				{
					if (result[levelInfo.LevelId].Key.Score < levelInfo.Score)
					{
						result[levelInfo.LevelId] = new KeyValuePair<LevelInfo, SocialUserInfo>(levelInfo, info);
					}
				}
				else
				{
					result.Add(levelInfo.LevelId, new KeyValuePair<LevelInfo, SocialUserInfo>(levelInfo, info));
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Runs the per-level INSERT OR REPLACE statements inside one transaction.
	/// </summary>
	public void UpdateFriendLevelInfos(string friendId, List<LevelInfo> infos)
	{
		_db.BeginTransaction();
		foreach (var info in infos)
		{
			UpdateFriendLevelInfo(friendId, info);
		}
		_db.EndTransaction();
	}

	/// <summary>
	/// Prefix shared by every statement UpdateFriendLevelInfo builds; the values that follow must
	/// match the FriendsProgress column order.
	/// </summary>
	const string BaseUpdateFriendLevelInfoQuery = "INSERT OR REPLACE INTO FriendsProgress VALUES (";
	/// <summary>
	/// Values go in table column order: the escaped friend id in quotes, then level id, score and
	/// stars as bare numbers. An existing row for the same friend and level is replaced because of
	/// the friend_level unique index.
	/// </summary>
	public void UpdateFriendLevelInfo(string friendId, LevelInfo info)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(BaseUpdateFriendLevelInfoQuery);
		sb.Append("'");
		sb.Append(Escape(friendId));
		sb.Append("', ");
		sb.Append(info.LevelId.ToString());
		sb.Append(", ");
		sb.Append(info.Score.ToString());
		sb.Append(", ");
		sb.Append(info.StarsCount.ToString());
		sb.Append(")");

		_db.Execute(sb.ToString());
	}

	/// <summary>
	/// Returns null when the friend has no profile. The constructor receives id, big photo (column
	/// 4), small photo (column 3), first name and last name, in that order.
	/// </summary>
	public SocialUserInfo GetFriendInfo(string friendId)
	{
		var reader = _db.SelectAllWhere(FriendsInfoTableName, string.Format("{0}='{1}'", FriendsProgressTableFields.FirendId, Escape(friendId)));
		SocialUserInfo info = !reader.Read() ? null : new SocialUserInfo(friendId, reader.GetString(4), reader.GetString(3), reader.GetString(1), reader.GetString(2));
		reader.Close();
		return info;
	}

	/// <summary>
	/// Same column-to-argument order as GetFriendInfo, applied to every profile row.
	/// </summary>
	public List<SocialUserInfo> GetAllFriendsInfos()
	{
		var result = new List<SocialUserInfo>();
		var reader = _db.ReadFullTable(FriendsInfoTableName);
		while (reader.Read())
		{
			result.Add(new SocialUserInfo(
				reader.GetString(0)
				, reader.GetString(4)
				, reader.GetString(3)
				, reader.GetString(1)
				, reader.GetString(2)
				));
		}
		reader.Close();
		return result;
	}

	const string BaseUpdateFriendInfoQuery = "INSERT OR REPLACE INTO FriendsInfo VALUES ('";
	/// <summary>
	/// Writes the five profile values in table column order, each escaped and quoted. The
	/// firend_id_index unique index turns a second write for the same id into a replacement.
	/// </summary>
	public void UpdateFriendInfo(SocialUserInfo socialUserInfo)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(BaseUpdateFriendInfoQuery);
		sb.Append(Escape(socialUserInfo.Id));
		sb.Append("', '");
		sb.Append(Escape(socialUserInfo.FirstName));
		sb.Append("', '");
		sb.Append(Escape(socialUserInfo.LastName));
		sb.Append("', '");
		sb.Append(Escape(socialUserInfo.PhotoSmall));
		sb.Append("', '");
		sb.Append(Escape(socialUserInfo.PhotoBig));
		sb.Append("')");
		_db.Execute(sb.ToString());
	}

	/// <summary>
	/// Batch form of UpdateFriendInfo inside one transaction.
	/// </summary>
	public void UpdateFriendInfos(IEnumerable<SocialUserInfo> socialUserInfos)
	{
		_db.BeginTransaction();
		foreach (var info in socialUserInfos)
		{
			UpdateFriendInfo(info);
		}
		_db.EndTransaction();
	}

	#endregion

	#region Inventory progress

	public const string InventoryTableName = "Inventory";

    /// <summary>
    /// Called when the ammount in the inventory changes.
    /// Pass the item id as first parameter.
    /// </summary>
    public System.Action<string> UpdateInventoryAction;

    /// <summary>
    /// Inventory columns in order: item id, current amount and the amount at the last sync.
    /// </summary>
    public static class InventoryTableFields
	{
		public static string ItemId = "itemId";
		public static string Amount = "amount";
		public static string LastSyncedAmount = "lastSyncedAmount";
	}

	protected void InitInventoryTable()
	{
		_db.SafeCreateTable(
			InventoryTableName,
			new[] {InventoryTableFields.ItemId, InventoryTableFields.Amount, InventoryTableFields.LastSyncedAmount},
			new[] {DbTypes.Text + Restrictions.NotNull, DbTypes.Int + Restrictions.NotNullWithDefaultZero,DbTypes.Int + Restrictions.NotNullWithDefaultZero}
			);
	}

	/// <summary>
	/// Upserts an item's amount. A syncedAmount of -1 (the default) leaves lastSyncedAmount alone
	/// on update and stores 0 on insert; any value from 0 up is written as well.
	/// UpdateInventoryAction fires after the write with the item id, on both branches.
	/// </summary>
	public void SetAmountInInventory(string itemId, int amount, int syncedAmount = -1)
	{
		var reader = _db.SelectWhere(InventoryTableName, string.Format("{0}='{1}'", InventoryTableFields.ItemId, Escape(itemId)));
		var recordExists = reader.Read();
		reader.Close();
		if (!recordExists)
		{
			_db.InsertInto(InventoryTableName, new[] { itemId, amount.ToString(), syncedAmount>=0?syncedAmount.ToString():"0" });
		}
		else
		{
			_db.Update(InventoryTableName, syncedAmount>=0?new[] { InventoryTableFields.Amount, InventoryTableFields.LastSyncedAmount }:new[] { InventoryTableFields.Amount },
					syncedAmount>=0?new[] { amount.ToString(), syncedAmount.ToString() }:new[] { amount.ToString() }, string.Format("{0}='{1}'", InventoryTableFields.ItemId, Escape(itemId)));
		}

        if (UpdateInventoryAction != null)
        {
            UpdateInventoryAction(itemId);
        }
    }

	/// <summary>
	/// Reads only the amount column; missing items count as 0.
	/// </summary>
	public int CountInInventory(string itemId)
	{
		var reader = _db.SelectWhere(InventoryTableName, string.Format("{0}='{1}'", InventoryTableFields.ItemId, Escape(itemId)), InventoryTableFields.Amount);
		var count = !reader.Read() ? 0 : reader.GetInt32(0);
		reader.Close();
		return count;
	}

	/// <summary>
	/// Read-modify-write. Example: stored amount 5 with last synced 2; AddToInventory(id, 3, true)
	/// writes 8 and 5 and returns 8. Without withSync, -1 is passed, so only the amount becomes 8.
	/// </summary>
	public int AddToInventory(string itemId, int count, bool withSync=false)
	{
		var itemInfo = GetInventoryItemInfo(itemId);
		var amount = itemInfo.Amount;
		amount = amount + count;
		SetAmountInInventory(itemId, amount, withSync ? itemInfo.LastSyncAmount + count : -1);
		return amount;
	}

	/// <summary>
	/// Removes count only when enough is held: with 4 in stock, asking for 5 returns false and
	/// writes nothing, while asking for 4 leaves 0. The synced amount is not touched.
	/// </summary>
	public bool GetFromInventory(string itemId, int count)
	{
		var amount = CountInInventory(itemId);
		if (amount < count)
		{
			return false;
		}
		SetAmountInInventory(itemId, amount - count);
		return true;
	}

	/// <summary>
	/// Reads amount and last synced amount from positions 1 and 2, matching the column order in
	/// InitInventoryTable; a missing item yields 0 and 0.
	/// </summary>
	public SyncInventoryInfo GetInventoryItemInfo(string itemId)
	{
		var reader = _db.SelectWhere(InventoryTableName, string.Format("{0}='{1}'", InventoryTableFields.ItemId, Escape(itemId)));
		var info = !reader.Read() ? new SyncInventoryInfo(itemId, 0, 0) : new SyncInventoryInfo(itemId, reader.GetInt32(1), reader.GetInt32(2));
		reader.Close();
		return info;
	}

	/// <summary>
	/// Every inventory row as SyncInventoryInfo, including items whose amount is 0.
	/// </summary>
	public List<SyncInventoryInfo> GetFullInventory()
	{
		var result = new List<SyncInventoryInfo>();

		var reader = _db.ReadFullTable(InventoryTableName);
		while (reader.Read())
		{
			result.Add(new SyncInventoryInfo(
				reader.GetString(0), reader.GetInt32(1), reader.GetInt32(2)
				));
		}
		reader.Close();
		return result;
	}

	#endregion

	#region Levels progress

	public const string UnsyncedEventsTableName = "UnsyncedEvents";
	public const string LevelsTableName = "Levels";

	/// <summary>
	/// Level columns in table order: id, score, stars, unlockShowed, needSync, isBonus, looseCount.
	/// The readers below rely on these positions.
	/// </summary>
	public static class LevelTableFields
	{
		public static string LevelId = "levelId";
		public static string Score = "score";
		public static string StarsCount = "starsCount";
		public static string UnlockShowed = "unlockShowed";
		public static string NeedSynchronisation = "needSync";
        public static string IsBonus = "isBonus";
		public static string LoosesCount = "looseCount";
	}

	/// <summary>
	/// Seven non-null integer columns. A new or emptied table gets a row for level 1 with all other
	/// values 0, so level 1 is present from the start.
	/// </summary>
	protected void InitLevelsTable()
	{
		_db.SafeCreateTable(
			LevelsTableName,
			new[] {LevelTableFields.LevelId, LevelTableFields.Score, LevelTableFields.StarsCount, LevelTableFields.UnlockShowed, LevelTableFields.NeedSynchronisation, LevelTableFields.IsBonus, LevelTableFields.LoosesCount},
			new[]
			{
				DbTypes.Int + Restrictions.NotNull, DbTypes.Int + Restrictions.NotNull, DbTypes.Int + Restrictions.NotNull, DbTypes.Int + Restrictions.NotNull,
				DbTypes.Int + Restrictions.NotNull, DbTypes.Int + Restrictions.NotNull, DbTypes.Int + Restrictions.NotNull
			}
			);

		if (_db.RecordsCount(LevelsTableName) < 1)//there isn't first level info record
		{
			_db.InsertInto(LevelsTableName, new[] {"1", "0", "0", "0", "0", "0", "0"});//create it
		}
	}

	/// <summary>
	/// Builds LevelInfo from score, stars, unlockShowed, isBonus and looseCount (columns 1, 2, 3,
	/// 5, 6); needSync in column 4 is not read. Returns null when the level has no row.
	/// </summary>
	public LevelInfo GetLevelInfo(int levelId)
	{
		var reader = _db.SelectAllWhere(LevelsTableName, string.Format("{0}='{1}'", LevelTableFields.LevelId, levelId));
		LevelInfo info = !reader.Read() ? null : new LevelInfo(levelId, reader.GetInt32(1), reader.GetInt32(2), reader.GetBoolean(3), reader.GetBoolean(5), reader.GetInt32(6));
		reader.Close();
		return info;
	}

	/// <summary>
	/// Returns every row of Levels, with no filter applied.
	/// </summary>
	public List<LevelInfo> GetUnlockedLevelsInfos()
	{
		var reader = _db.ReadFullTable(LevelsTableName);
		var result = new List<LevelInfo>();
		while (reader.Read())
		{
			result.Add(new LevelInfo(reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetBoolean(3), reader.GetBoolean(5), reader.GetInt32(6)));
		}
		reader.Close();
		return result;
	}

	/// <summary>
	/// Levels whose stars column equals 3.
	/// </summary>
	public List<LevelInfo> GetPerfectLevels()
	{
		var reader = _db.SelectAllWhere(LevelsTableName, string.Format("{0}='3'", LevelTableFields.StarsCount));
		var result = new List<LevelInfo>();
		while (reader.Read())
		{
			result.Add(new LevelInfo(reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetBoolean(3), reader.GetBoolean(5), reader.GetInt32(6)));
		}
		reader.Close();
		return result;
	}

	/// <summary>
	/// Highest level id among rows whose isBonus is 0, so bonus levels are not counted. The
	/// fallback 1 is used only when the query returns no row.
	/// </summary>
	public int GetLastUnlockedLevelIndex()
	{
		var query =
			string.Format("SELECT MAX({0}) as \"max_level\" FROM {1} WHERE {2}='0'", LevelTableFields.LevelId, LevelsTableName,
				LevelTableFields.IsBonus);
		var reader = _db.ExecuteQuery(query);

		int maxLevel = !reader.Read() ? 1 : reader.GetInt32(0);
		reader.Close();

		return maxLevel;
	}

	/// <summary>
	/// Sum of stars over all level rows, bonus levels included.
	/// </summary>
	public int GetTotalStars()
	{
		var query = string.Format("SELECT SUM({0}) as \"stars_count\" FROM {1}", LevelTableFields.StarsCount,
			LevelsTableName);
		var reader = _db.ExecuteQuery(query);
		int starsCount = !reader.Read() ? 0 : reader.GetInt32(0);
		reader.Close();

		return starsCount;
	}

	public void IncrementLevelLooses(int levelId)
	{
		// A level with no row is inserted with one loss. For an existing row, the unchanged score
		// and stars leave needSync as it is.
		LevelInfo info = GetLevelInfo(levelId) ?? new LevelInfo(levelId, 0, 0, false, false, 0);
		info.LooseCount++;
		UpdateLevelInfo(info, false);
	}

	/// <summary>
	/// Applies UpdateLevelInfo to each item in one transaction, passing forceNotSync to every call.
	/// </summary>
	public void UpdateLevelInfos(List<LevelInfo> infos, bool forceNotSync = false)
	{
		_db.BeginTransaction();
		foreach (var info in infos)
		{
			UpdateLevelInfo(info, forceNotSync);
		}

		_db.EndTransaction();
	}

	/// <summary>
	/// Merges incoming progress into the stored row and returns the stored info as it was before
	/// the merge, or null when the level was inserted. A new row takes the values as given, with
	/// needSync 1 when stars are above 0, whatever forceNotSync says.
	/// </summary>
	public LevelInfo UpdateLevelInfo(LevelInfo info, bool forceNotSync = false)
	{
		var infoInBase = GetLevelInfo(info.LevelId);
		if (null == infoInBase)//no such level in base
		{
			_db.InsertInto(LevelsTableName, new[] { info.LevelId.ToString(), info.Score.ToString(), info.StarsCount.ToString(), (info.UnlockShowed ? "1" : "0"), info.StarsCount > 0 ? "1" : "0", info.IsBonus ? "1" : "0", info.LooseCount.ToString() });
			return null;
		}

		// Progress only grows: score, loss count and stars keep the larger of stored and incoming,
		// and unlockShowed stays 1 once set. Example: stored score 100 with 2 stars and incoming
		// 80 with 3 stars write 100 and 3, and needSync becomes 1 because stars rose.
		var score = Mathf.Max(infoInBase.Score, info.Score).ToString();
		var loosesCount = Mathf.Max(infoInBase.LooseCount, info.LooseCount).ToString();
		var stars = Mathf.Max(infoInBase.StarsCount, info.StarsCount).ToString();
		string unlockShowed = (infoInBase.UnlockShowed || info.UnlockShowed) ? "1" : "0";
		// needSync becomes 1 when the incoming stars or score beat the stored ones and forceNotSync
		// is false. With forceNotSync it is written as 0; otherwise the stored value is kept.
		string needSync = (!forceNotSync && (info.StarsCount > infoInBase.StarsCount || info.Score > infoInBase.Score)) ? "1" : "0";
		var fields = new List<string> { LevelTableFields.Score, LevelTableFields.StarsCount, LevelTableFields.UnlockShowed, LevelTableFields.LoosesCount };
		var values = new List<string> { score, stars, unlockShowed, loosesCount };
		// needSync is written only when forced to 0 or raised to 1. Otherwise the column is left
		// out, so a pending 1 is not cleared by an update that improves nothing.
		if (forceNotSync || needSync == "1")
		{
			fields.Add(LevelTableFields.NeedSynchronisation);
			values.Add(needSync);
		}

		_db.Update(LevelsTableName, fields.ToArray(), values.ToArray(),
				string.Format("{0}='{1}'", LevelTableFields.LevelId, info.LevelId));
		return infoInBase;
	}

	/// <summary>
	/// Levels in an inclusive id range, in ascending order; the defaults cover every level id from
	/// 0 up.
	/// </summary>
	public List<LevelInfo> GetPlayerLevelsInfos(int from = 0, int to = int.MaxValue)
	{
		var reader = _db.SelectAllWhere(LevelsTableName,
			string.Format("{0}>='{1}' AND {0}<='{2}' ORDER BY {0} ASC", LevelTableFields.LevelId, from, to));
		var result = new List<LevelInfo>();
		while (reader.Read())
		{
			result.Add(new LevelInfo(reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetBoolean(3), reader.GetBoolean(5), reader.GetInt32(6)));
		}
		reader.Close();
		return result;
	}

	/// <summary>
	/// Rows whose needSync is anything other than 0.
	/// </summary>
	public List<LevelInfo> GetUnsyncedLevelsInfos()
	{
		var reader = _db.SelectAllWhere(LevelsTableName, string.Format("{0}!='0'", LevelTableFields.NeedSynchronisation));
		var result = new List<LevelInfo>();
		while (reader.Read())
		{
			result.Add(new LevelInfo(reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetBoolean(3), reader.GetBoolean(5), reader.GetInt32(6)));
		}
		reader.Close();
		return result;
	}

	/// <summary>
	/// Clears needSync on every row that holds 1.
	/// </summary>
	public void SetLevelsToSynced()
	{
		_db.Update(LevelsTableName, new[] { LevelTableFields.NeedSynchronisation }, new[] { "0" }, 
			string.Format("{0}='1'", LevelTableFields.NeedSynchronisation));
	}

	/// <summary>
	/// Clears needSync for one level, whatever its current value.
	/// </summary>
	public void SetLevelToSynced(int levelId)
	{
		_db.Update(LevelsTableName, new[] {LevelTableFields.NeedSynchronisation}, new[] {"0"},
			string.Format("{0}='{1}'", LevelTableFields.LevelId, levelId));
	}

	/// <summary>
	/// Sum of stars for level ids in the inclusive range. SUM over no rows yields NULL, which
	/// becomes 0 here.
	/// </summary>
	public int StarsCount(int fromLevel, int toLevel)
	{
		var query = string.Format("SELECT SUM({0}) as \"suns_count\" FROM {1} WHERE {2} >= '{3}' AND {2} <= '{4}'",
			LevelTableFields.StarsCount, LevelsTableName, LevelTableFields.LevelId, fromLevel, toLevel);
		var reader = _db.ExecuteQuery(query);
		int result = !reader.Read() ? 0 : (reader.GetValue(0) is System.DBNull ? 0 : reader.GetInt32(0)); 
		reader.Close();
		return result;
	}

	#endregion

	#region Money

	public const string MoneyTableName = "Money";

	/// <summary>
	/// Money columns: the current amount and the amount at the last sync, stored as sycnAmount.
	/// </summary>
	public static class MoneyTableFields
	{
		public static string Amount = "amount";
		public static string SyncedAmount = "sycnAmount";
	}

	/// <summary>
	/// A new or emptied Money table gets one row with 30 for both amount and synced amount. Inaps
	/// is created here as well, since InitTables has no separate call for it.
	/// </summary>
	protected void InitMoneyTables()
	{
		_db.SafeCreateTable(MoneyTableName,
			new[] {MoneyTableFields.Amount, MoneyTableFields.SyncedAmount},
			new[] {DbTypes.Int + Restrictions.NotNull, DbTypes.Int + Restrictions.NotNull});
		if (_db.RecordsCount(MoneyTableName) < 1)
		{
			_db.InsertInto(MoneyTableName, new[] {30.ToString(), 30.ToString()});
		}
		_db.SafeCreateTable(InapsTableName,
			new[] {InapsTableFields.ProductId, InapsTableFields.ValidationKey},
			new[] {DbTypes.Text + Restrictions.NotNull, DbTypes.Text + Restrictions.NotNull});
	}

	/// <summary>
	/// Reads the amount from the first row, which InitMoneyTables creates when the table is empty.
	/// </summary>
	public int GetMoney()
	{
		var reader = _db.ReadFullTable(MoneyTableName) ;
		reader.Read();
		var result = reader.GetInt32(0);
		reader.Close();
		return result;
	}

	/// <summary>
	/// Key is the current amount and Value the last synced amount, both from the first row.
	/// </summary>
	public KeyValuePair<int, int> GetMoneyInfo()
	{
		var reader = _db.ReadFullTable(MoneyTableName) ;
		reader.Read();
		var result = new KeyValuePair<int, int>(reader.GetInt32(0), reader.GetInt32(1));
		reader.Close();
		return result;
	}

	/// <summary>
	/// Example: from stored 30/30, AddMoney(10, true) writes 40/40, while AddMoney(10) passes -1,
	/// writes 40 and leaves the synced 30. Returns the new amount.
	/// </summary>
	public int AddMoney(int amount, bool withSync = false)
	{
		var moneyInfo = GetMoneyInfo();
		var moneyAmount = moneyInfo.Key;
		moneyAmount = moneyAmount + amount;
		var syncValue = withSync ? moneyInfo.Value + amount : -1;
		UpdateMoney(moneyAmount, syncValue);
		return moneyAmount;
	}

	/// <summary>
	/// Returns false without writing when the balance is below amount; otherwise subtracts and
	/// leaves the synced amount unchanged. Example: spending 25 from 30 leaves 5.
	/// </summary>
	public bool SpendMoney(int amount)
	{
		var moneyAmount = GetMoney();
		if (moneyAmount < amount)
		{
			return false;
		}
		UpdateMoney(moneyAmount - amount, -1);
		return true;
	}

	/// <summary>
	/// A syncedAmount below 0 updates only the amount column; 0 or more writes both. No condition
	/// is passed, and in this class only InitMoneyTables inserts into Money, and only when it is
	/// empty.
	/// </summary>
	public void UpdateMoney(int newAmount, int syncedAmount = -1)
	{
		_db.Update(MoneyTableName, 
			syncedAmount >= 0 ?
			new[] { MoneyTableFields.Amount, MoneyTableFields.SyncedAmount } : new[] { MoneyTableFields.Amount }, 
			syncedAmount >= 0 ? 
			new[] { newAmount.ToString(), syncedAmount.ToString() } : new[] { newAmount.ToString() }, null);
	}

	/// <summary>
	/// Synced amount from column 1 of the first row.
	/// </summary>
	public int GetLastSyncedMoney()
	{
		var reader = _db.ReadFullTable(MoneyTableName);
		reader.Read();
		var syncedMoney = reader.GetInt32(1);
		reader.Close();
		return syncedMoney;
	}

	#endregion

	#region Not validated inappurshases backup

	public const string InapsTableName = "Inaps";

	/// <summary>
	/// Purchases kept until validated: a product id and a validation key, both non-null text.
	/// </summary>
	public static class InapsTableFields
	{
		public static string ProductId = "productId";
		public static string ValidationKey = "validationKey";
	}

	public void AddNotValidatedInap(InapDBInfo inap)
	{
		AddNotValidatedInap(inap.ProductId, inap.ValidationKey);
	}

	/// <summary>
	/// Appends a row; the same pair can be stored more than once.
	/// </summary>
	public void AddNotValidatedInap(string productId, string validationKey)
	{
		_db.InsertInto(InapsTableName, new[]{ productId, validationKey });
	}

	/// <summary>
	/// All stored pairs as InapDBInfo, built from product id and key.
	/// </summary>
	public List<InapDBInfo> GetNotValidatedInaps()
	{
		var result = new List<InapDBInfo>();
		var reader = _db.ReadFullTable(InapsTableName);
		while (reader.Read())
		{
			result.Add(new InapDBInfo(reader.GetString(0), reader.GetString(1)));
		}
		reader.Close();

		return result;
	}

	public void RemoveNotValidatedInap(InapDBInfo inap)
	{
		RemoveNotValidatedInap(inap.ProductId, inap.ValidationKey);
	}

	/// <summary>
	/// Deletes every row matching both escaped values, so all copies of a pair go together.
	/// </summary>
	public void RemoveNotValidatedInap(string productId, string validationKey)
	{
		_db.Execute(string.Format("DELETE FROM {0} WHERE {1}='{2}' AND {3}='{4}';", InapsTableName, InapsTableFields.ProductId, Escape(productId), InapsTableFields.ValidationKey, Escape(validationKey)));
	}

	#endregion

	#region Player Data

	public const string PlayerTableName = "Player";

	/// <summary>
	/// Player columns in order: sound flag, music flag, current level index and lives.
	/// </summary>
	public static class PlayerTableFields
	{
		public static string SoundIsEnabled = "soundIsEnabled";
		public static string MusicIsEnabled = "musicIsEnabled";
		public static string LevelIndex = "levelIndex";
		public static string Lifes = "lifes";
	}

	/// <summary>
	/// Creates the player table and, when it is empty, seeds it with sound on, music on, level
	/// index 1 and 1 life.
	/// </summary>
	protected void InitPlayerTable()
	{
		var pararms = new[] {PlayerTableFields.SoundIsEnabled, PlayerTableFields.MusicIsEnabled, PlayerTableFields.LevelIndex, PlayerTableFields.Lifes};
		var types = new[] {DbTypes.Int, DbTypes.Int, DbTypes.Int, DbTypes.Int};
		_db.SafeCreateTable(PlayerTableName, pararms, types);
		if (_db.RecordsCount(PlayerTableName) < 1)
		{
			_db.InsertInto(PlayerTableName, new[] {"1", "1", "1", "1"});
		}
	}

	/// <summary>
	/// Maps non-zero flags to true; returns null only when the table is empty.
	/// </summary>
	public PlayerInfo GetPlayerInfo()
	{
		var reader = _db.ReadFullTable(PlayerTableName);
		PlayerInfo info = null;
		if (reader.Read())
		{
			info = new PlayerInfo(reader.GetInt32(0) != 0, reader.GetInt32(1) != 0, reader.GetInt32(2), reader.GetInt32(3));
		}
		reader.Close();
		return info;
	}

	/// <summary>
	/// Inserts when the table is empty; otherwise rewrites all four columns through an update with
	/// no condition.
	/// </summary>
	public void UpdatePlayerInfo(PlayerInfo info)
	{
		if (null == GetPlayerInfo())
		{
			_db.InsertInto(PlayerTableName, new[]
			{
				info.SoundIsEnabled ? "1" : "0", 
				info.MusicIsEnabled ? "1" : "0", 
				info.CurentLevelIndex.ToString(),
				info.Lifes.ToString()
            });
		}
		else
		{
			_db.Update(
				PlayerTableName,
				new[] { PlayerTableFields.SoundIsEnabled, PlayerTableFields.MusicIsEnabled, PlayerTableFields.LevelIndex, PlayerTableFields.Lifes },
				new[] { info.SoundIsEnabled ? "1" : "0", info.MusicIsEnabled ? "1" : "0", info.CurentLevelIndex.ToString(),
                    info.Lifes.ToString()
				},
				null);
		}
	}

	#endregion

	#region String Queue

	public const string StringQueueTableName = "StringQueue";

	/// <summary>
	/// One text column; rows are identified by SQLite's implicit rowid, which PopString uses.
	/// </summary>
	public static class StringQueueTableFields
	{
		public static string Record = "record";
	}

	protected void InitStringQueueTable()
	{
		_db.SafeCreateTable(StringQueueTableName, new[] { StringQueueTableFields.Record }, new[] { DbTypes.Text + Restrictions.NotNull });
	}

	/// <summary>
	/// Appends one record; HasStrings reports whether any remain.
	/// </summary>
	public void PushString(string str)
	{
		_db.InsertInto(StringQueueTableName, new[] { str });
	}

	public bool HasStrings()
	{
		return _db.RecordsCount(StringQueueTableName) > 0;
	}

	/// <summary>
	/// Reads the rowid and text of one row, closes the reader, then deletes that row by rowid so a
	/// popped string is not returned again. Returns null, deleting nothing, when the table is
	/// empty.
	/// </summary>
	public string PopString()
	{
		var reader = _db.ExecuteQuery(string.Format("SELECT rowid, {1} FROM {0} LIMIT 1;", StringQueueTableName, StringQueueTableFields.Record));
		string result = null;
		int id = 0;
		if (reader.Read())
		{
			result = reader.GetString(1);
			id = reader.GetInt32(0);
		}
		reader.Close();

		if (null != result)
		{
			_db.DeleteWhere(StringQueueTableName, string.Format("rowid='{0}'", id));
		}

		return result;
	}

	#endregion

	#region Unsynced events

	/// <summary>
	/// Event columns: an integer id declared with IntAutoKey, used for ordering, and the event
	/// text.
	/// </summary>
	public static class UnsyncedEventsTableFields
	{
		public static string Id = "id";
		public static string Event = "event";
	}

	protected void InitUnsyncedEventsTable()
	{
		_db.SafeCreateTable(UnsyncedEventsTableName, new[] { UnsyncedEventsTableFields.Id, UnsyncedEventsTableFields.Event }, new[] { DbTypes.IntAutoKey, DbTypes.Text + Restrictions.NotNull });
	}

	/// <summary>
	/// Only the text is supplied; the id column is declared with IntAutoKey.
	/// </summary>
	public void PushUnsyncedEvent(string eventStr)
	{
		_db.InsertInto(UnsyncedEventsTableName, new[] { eventStr });
	}

	/// <summary>
	/// Returns all event texts in id order and sets lastEventId to the id of the last row read.
	/// With no events, lastEventId keeps the caller's value.
	/// </summary>
	public List<string> GetUnsyncedEvents(ref int lastEventId)
	{
		var reader = _db.ReadFullTableOrderedBy(UnsyncedEventsTableName, UnsyncedEventsTableFields.Id);
		var result = new List<string>();
		while (reader.Read())
		{
			result.Add(reader.GetString(1));
			lastEventId = reader.GetInt32(0);
		}
		reader.Close();

		return result;
	}

	/// <summary>
	/// Deletes events up to and including toEventId. Passing the lastEventId from GetUnsyncedEvents
	/// removes what was read, while events stored later with ids above it stay. Example: read ids 4
	/// to 6 and clear to 6; an event stored meanwhile as 7 remains.
	/// </summary>
	public void ClearUnsyncedEvents(int toEventId)
	{
		_db.DeleteWhere(UnsyncedEventsTableName, string.Format("{0}<='{1}'", UnsyncedEventsTableFields.Id, toEventId.ToString()));
	}

	#endregion
}
