/// <summary>
/// Request object run by a single Execute call that returns no result.
/// </summary>
public interface IRemoteRequest
{
    void Execute();
}
