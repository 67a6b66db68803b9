/*
 * Dispatches events to handlers keyed by the generic type argument T rather than the runtime type.
 * Raising through a base-typed variable therefore reaches only base-type subscribers.
 */
using System;
using System.Collections.Generic;

public class BattleEventBus
{
    private readonly Dictionary<Type, List<Delegate>> _handlers = new Dictionary<Type, List<Delegate>>();

    public void Subscribe<T>(Action<T> handler)
    {
        var key = typeof(T);
        if (!_handlers.ContainsKey(key))
            _handlers[key] = new List<Delegate>();
        // Subscribing the same handler twice makes it run twice, and Unsubscribe removes one
        // occurrence.
        _handlers[key].Add(handler);
    }

    public void Unsubscribe<T>(Action<T> handler)
    {
        var key = typeof(T);
        if (_handlers.TryGetValue(key, out var list))
            list.Remove(handler);
    }

    public void Raise<T>(T evt)
    {
        var key = typeof(T);
        if (!_handlers.TryGetValue(key, out var list)) return;

        // The copy lets handlers subscribe or unsubscribe during dispatch. A handler removed
        // mid-raise still receives the current event.
        var snapshot = new List<Delegate>(list);
        foreach (var d in snapshot)
            ((Action<T>)d)(evt);
    }
}
