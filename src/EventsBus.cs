/*
 * Static publish-subscribe bus keyed by the runtime event type. While Publish or
 * RemoveEventListener is dispatching, the bus is locked. Any publish or remove issued from inside
 * a handler is queued and run in order after the current dispatch, before the lock is released.
 * Adding listeners is not deferred and appends to the list directly. Exceptions from handlers are
 * logged and do not stop the remaining handlers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class EventsBus {
    public delegate void AddHandler<in T>(T e) where T : IEvent;
    
    public delegate void Handler(IEvent e);

    /// <summary>
    /// The lookup is by exact type, so publishing a subclass of an event does not reach listeners
    /// registered for its base type.
    /// </summary>
    private static readonly Dictionary<Type, List<Handler>> Listeners = new Dictionary<Type, List<Handler>>();
    private static readonly List<IDeferredAction> DeferredActions = new List<IDeferredAction>();
    private static bool _isLocked = false;

    private static void Lock(bool value) {
        _isLocked = value;
    }
    
    private static void AddDeferredAction(IDeferredAction action) {
        DeferredActions.Add(action);
    }

    private static List<Handler> GetHandlersByType(Type type) {
        List<Handler> listeners;
        Listeners.TryGetValue(type, out listeners);
        return listeners;
    }

    private static void ProcessDeferredActions() {
        // Count is read on every pass, so an action queued while this loop runs, such as a
        // deferred publish whose handler publishes again, still runs before Clear.
        for (int i = 0; i < DeferredActions.Count; i++) {
            switch (DeferredActions[i].ActionType()) {
                case global::DeferredActions.Publish:
                    var publish = (PublishDeferredAction)DeferredActions[i];
                    PublishInternal(publish.Event);
                    break;
                case global::DeferredActions.Remove:
                    var remove = (RemoveDeferredAction)DeferredActions[i];
                    RemoveEvenListenerInternal(remove.HandlerToRemove);
                    break;
            }
        }
        
        DeferredActions.Clear();
    }

    public static void Publish(IEvent _event) {
        if (_isLocked) {
            AddDeferredAction(new PublishDeferredAction(_event));
            return;
        } 
        
        Lock(true);
        
        PublishInternal(_event);
        ProcessDeferredActions();
        
        Lock(false);
    }

    public static void AddEventListener(Type eventType, Handler listener) {
        if (!Listeners.ContainsKey(eventType)) {
            Listeners.Add(eventType, new List<Handler>());
        }

        // A listener added twice is stored twice and runs twice per publish.
        GetHandlersByType(eventType)?.Add(listener);
    }
    
    private static void CallGenericHandlerInternal<TEvent>(TEvent _event, AddHandler<TEvent> listener) where TEvent : IEvent {
        listener(_event);
    }

    public static void AddEventListener<TEvent>(AddHandler<TEvent> listener) where TEvent : IEvent {
        var eventType = typeof(TEvent);

        // Finds the private generic helper by name and closes it over TEvent, so the typed
        // listener can be stored as a plain Handler.
        var method = typeof(EventsBus).GetMethod("CallGenericHandlerInternal", 
            BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
        var generic = method.MakeGenericMethod(eventType);    
        
        // Only this wrapper is stored, and no reference to it is returned, so the typed listener
        // stays registered until Clear.
        Handler baseHandler = delegate(IEvent ev) {
            generic.Invoke(null, new object[]{ev, listener});
        };
        
        
        if (!Listeners.ContainsKey(eventType)) {
            Listeners.Add(eventType, new List<Handler>());
        }
        
        GetHandlersByType(eventType)?.Add(baseHandler);
    }

    /// <summary>
    /// Drops every listener but leaves queued deferred actions in place.
    /// </summary>
    public static void Clear() {
        Listeners.Clear();
    }

    public static void RemoveEventListener(Handler listener) {
        if (_isLocked) {
            AddDeferredAction(new RemoveDeferredAction(listener));
            return;
        }
        
        Lock(true);

        RemoveEvenListenerInternal(listener);
        ProcessDeferredActions();
        
        Lock(false);
    }
    
    private static void RemoveEvenListenerInternal(Handler listener) {
        // List.Remove drops only the first occurrence of the handler in each event type's list.
        foreach (var eventsList in Listeners.Values) {
            eventsList.Remove(listener);
        }
    }

    private static void PublishInternal(IEvent _event) {
        var list = GetHandlersByType(_event.GetType());
        if (list == null) return;
        for (var i = 0; i < list.Count; ++i) {
            try {
                list[i](_event);
            } catch (Exception exception) {
                Debug.LogException(exception);
            }
        }
    }
}
