/// <summary>
/// Объект, который инициализируется на этапе загрузки бэкэнда
/// </summary>
public interface IInitializer
{
    /// <summary>
    /// Called once while the backend is loading, before gameplay uses the object.
    /// </summary>
    void Init();
}
