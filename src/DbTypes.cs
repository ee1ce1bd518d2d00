/// <summary>
/// Column types for DbAccess.SafeCreateTable; a Restrictions constant may be appended.
/// </summary>
public static class DbTypes
{
    public const string Text = "TEXT";
    public const string Int = "INT";
    public const string Integer = "INTEGER";
    public const string IntAutoKey = "INTEGER PRIMARY KEY AUTOINCREMENT";
}

public static class Restrictions
{
    public const string NotNull = " NOT NULL";
    public const string NotNullWithDefaultZero = " NOT NULL DEFAULT 0";
}
