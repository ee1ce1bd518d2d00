/// <summary>
/// Represents achievement that can be unlocked for user
/// </summary>
public interface IAchievement
{
    /// <summary>
    /// Lifecycle: Init once, Process whenever progress is checked, and OnDestroy to unsubscribe.
    /// </summary>
    void Init();
    void OnDestroy();
    void Process();
}
