/// <summary>
/// Unit of field work driven by ProcessWork until IsDone, then ended with CloseWork.
/// </summary>
public interface IFieldWork
{
    bool IsDone { get; }
    void ProcessWork();
    void CloseWork();
}
