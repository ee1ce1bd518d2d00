/// <summary>
/// Queued publish of Event that EventsBus replays after the current dispatch finishes.
/// </summary>
public class PublishDeferredAction : IDeferredAction {
    public IEvent Event;
    
    public PublishDeferredAction(IEvent @event) {
        Event = @event;
    }

    public DeferredActions ActionType() {
        return DeferredActions.Publish;
    }
}
