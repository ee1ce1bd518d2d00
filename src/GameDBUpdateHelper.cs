/// <summary>
/// Resets or upgrades the game's local database. ClearDBDebug drops the game tables and clears
/// Unity's cache. UpdateDBScheme steps the schema from the stored version up to the newest one;
/// each step runs a DBSchemeUpdater method found by name and then writes that version into the
/// Version table.
/// </summary>
public static class GameDBUpdateHelper
{
    /// <summary>
    /// IF EXISTS lets this run on a database where some or all of these tables are missing.
    /// </summary>
    public static void ClearDBDebug(DbAccess db)
    {
        
        db.Execute("DROP TABLE IF EXISTS Levels");
        db.Execute("DROP TABLE IF EXISTS FriendsProgress");
        db.Execute("DROP TABLE IF EXISTS FriendsInfo");
        db.Execute("DROP TABLE IF EXISTS Inventory");
        db.Execute("DROP TABLE IF EXISTS Player");
        db.Execute("DROP TABLE IF EXISTS AppFlags");
        db.Execute("DROP TABLE IF EXISTS StringQueue");
        db.Execute("DROP TABLE IF EXISTS Money");
        db.Execute("DROP TABLE IF EXISTS Inaps");
        db.Execute("DROP TABLE IF EXISTS UnsyncedEvents");

        UnityEngine.Caching.ClearCache();
    }

    public static void UpdateDBScheme(int currentVersion, DbAccess db)
    {
        // The newest schema version; raising it needs a matching UpdateDBSchemeToVersionN method
        // on DBSchemeUpdater.
        int maxSchemeVersion = 1;

        if (maxSchemeVersion == currentVersion)
            return;

        var updater = new DBSchemeUpdater(db);

        // Steps run in ascending order, one per version. For example, stored version 0 with
        // maximum 1 runs only step 1. A stored version above the maximum runs nothing.
        for (int i = currentVersion + 1; i <= maxSchemeVersion; i++)
        {
            UpdateDBSchemeToVersion(updater, db, i);
        }
    }

    static void UpdateDBSchemeToVersion(DBSchemeUpdater updater,DbAccess db, int version)
    {
        // The name is built from the number, so version 2 looks up "UpdateDBSchemeToVersion2".
        // GetMethod returns null when no such public method exists, and the Invoke then throws.
        var updateFunc = typeof(DBSchemeUpdater).GetMethod("UpdateDBSchemeToVersion" + version);
        updateFunc.Invoke(updater, null);

        // The version is written after each step, so if a later step throws, the steps already
        // done stay recorded.
        db.Update("Version", 
            new[] {GameDbController.VersionTableFields.Version},
            new[] {version.ToString()}, null);
    }

    /// <summary>
    /// here are functions for updating DB between versions;
    /// </summary>
    class DBSchemeUpdater
    {
        readonly DbAccess _db;

        public DBSchemeUpdater(DbAccess db)
        {
            _db = db;
        }
        public void UpdateDBSchemeToVersion1()
        {
        }
        public void UpdateDBSchemeToVersion2()
        {
        }

    }
}
