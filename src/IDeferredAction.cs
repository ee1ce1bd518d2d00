/// <summary>
/// Deferred action that reports its DeferredActions kind, either Remove or Publish.
/// </summary>
public interface IDeferredAction
{
    DeferredActions ActionType();
}
