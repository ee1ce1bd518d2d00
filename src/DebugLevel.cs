/// <summary>
/// Logging levels numbered from None at 0 up to Error at 4, with DebugInFile as 5.
/// </summary>
public enum DebugLevel
{
    None = 0,
    Info = 1,
    Debug = 2,
    Warning = 3,
    Error = 4,
    DebugInFile = 5
}
