/*
 * Wraps one SQLite connection. OpenDB fixes the file path, and every later call goes through
 * Command, which opens the connection if needed and binds values in order as @p0, @p1 and so on.
 * Table, column and where text is joined into the SQL as given; only row values travel as
 * parameters. OpenDB must run first, since Connection has no path before it. Calls nest freely
 * because the lock is a reentrant monitor.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// SQLite file under persistentDataPath. Each call holds a lock, and a transaction holds it from
/// BeginTransaction to EndTransaction, so the sync thread and the main thread can share an
/// instance. After CloseSqlConnection the next call opens the file again.
/// </summary>
public class DbAccess
{
    private readonly object _lock = new object();
    private string _path;
    private SqliteConnection _connection;

    public void OpenDB(string file)
    {
        lock (_lock)
        {
            _path = Path.Combine(Application.persistentDataPath, file);
            Connection();
        }
    }

    private SqliteConnection Connection()
    {
        if (_connection == null)
        {
            // Creates the folder under the data path if it is missing; nothing happens when it
            // exists.
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            _connection = new SqliteConnection("Data Source=" + _path + ";Pooling=False");
            _connection.Open();
        }
        return _connection;
    }

    private SqliteCommand Command(string sql, string[] values)
    {
        var command = Connection().CreateCommand();
        command.CommandText = sql;
        for (int i = 0; i < values.Length; i++)
        {
            // The names match Parameters: value i binds to @pi.
            command.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
        }
        return command;
    }

    private void Execute(string sql, string[] values)
    {
        lock (_lock)
        {
            Command(sql, values).ExecuteNonQuery();
        }
    }

    public void Execute(string sql)
    {
        Execute(sql, new string[0]);
    }

    public SqliteDataReader ExecuteQuery(string sql)
    {
        lock (_lock)
        {
            return Command(sql, new string[0]).ExecuteReader();
        }
    }

    private static string Parameters(int from, int count)
    {
        // Parameters(0, 3) gives "@p0, @p1, @p2".
        return string.Join(", ", Enumerable.Range(from, count).Select(i => "@p" + i));
    }

    public void SafeCreateTable(string table, string[] cols, string[] types)
    {
        // cols and types pair by position: [id, name] with [INTEGER PRIMARY KEY, TEXT] gives "id
        // INTEGER PRIMARY KEY, name TEXT". An existing table is left unchanged.
        Execute("CREATE TABLE IF NOT EXISTS " + table + " (" +
            string.Join(", ", cols.Select((col, i) => col + " " + types[i])) + ")");
    }

    /// <summary>
    /// Values fill the last columns; leading columns left over get NULL, so an auto key numbers
    /// itself.
    /// </summary>
    public void InsertInto(string table, string[] values)
    {
        lock (_lock)
        {
            // LIMIT 0 returns no rows but still reports the column count. A 3-column table with 2
            // values gives missing = 1 and VALUES (NULL, @p0, @p1). Both inner calls take the same
            // lock again, which the monitor allows.
            int missing = ExecuteQuery("SELECT * FROM " + table + " LIMIT 0").FieldCount - values.Length;
            Execute("INSERT INTO " + table + " VALUES (" + string.Concat(Enumerable.Repeat("NULL, ", missing)) +
                Parameters(0, values.Length) + ")", values);
        }
    }

    public void Update(string table, string[] cols, string[] values, string where)
    {
        // Column i is set from @pi, so cols and values must line up. A null where updates every
        // row.
        Execute("UPDATE " + table + " SET " + string.Join(", ", cols.Select((col, i) => col + "=@p" + i)) +
            (where == null ? "" : " WHERE " + where), values);
    }

    public SqliteDataReader SelectWhere(string table, string where, params string[] cols)
    {
        // An empty column list selects *.
        return ExecuteQuery("SELECT " + (cols.Length == 0 ? "*" : string.Join(", ", cols)) + " FROM " + table + " WHERE " + where);
    }

    public SqliteDataReader SelectAllWhere(string table, string where)
    {
        return ExecuteQuery("SELECT * FROM " + table + " WHERE " + where);
    }

    public SqliteDataReader ReadFullTable(string table)
    {
        return ExecuteQuery("SELECT * FROM " + table);
    }

    public SqliteDataReader ReadFullTableOrderedBy(string table, string col)
    {
        return ExecuteQuery("SELECT * FROM " + table + " ORDER BY " + col);
    }

    public int RecordsCount(string table, string where = null)
    {
        var reader = ExecuteQuery("SELECT COUNT(*) FROM " + table + (where == null ? "" : " WHERE " + where));
        // COUNT(*) always yields exactly one row, which Read moves to.
        reader.Read();
        return reader.GetInt32(0);
    }

    public void DeleteWhere(string table, string where)
    {
        Execute("DELETE FROM " + table + " WHERE " + where);
    }

    public void BeginTransaction()
    {
        // The lock stays held after this returns, so other threads wait until EndTransaction,
        // which must run on this same thread.
        Monitor.Enter(_lock);
        try
        {
            Execute("BEGIN");
        }
        catch
        {
            // A failed BEGIN releases the lock before rethrowing, so no thread is left blocked.
            Monitor.Exit(_lock);
            throw;
        }
    }

    public void EndTransaction()
    {
        try
        {
            Execute("COMMIT");
        }
        finally
        {
            // The lock is released even when COMMIT throws. Calling this without a matching
            // BeginTransaction on the same thread makes Monitor.Exit throw.
            Monitor.Exit(_lock);
        }
    }

    public void CloseSqlConnection()
    {
        lock (_lock)
        {
            // A second call finds null and does nothing, and the next query reopens the file
            // through Connection.
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
        }
    }

    public void CloseSqlConnections()
    {
        // Same as CloseSqlConnection, since there is only one connection.
        CloseSqlConnection();
    }
}
