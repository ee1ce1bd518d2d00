/// <summary>
/// Queued listener removal that EventsBus applies once the dispatch in progress has finished.
/// </summary>
public class RemoveDeferredAction : IDeferredAction {
    public EventsBus.Handler HandlerToRemove;

    public RemoveDeferredAction(EventsBus.Handler handlerToRemove) {
        HandlerToRemove = handlerToRemove;
    }
    
    public DeferredActions ActionType() {
        return DeferredActions.Remove;
    }
}
