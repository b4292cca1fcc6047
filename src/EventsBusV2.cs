/*
 * A static dictionary keeps one combined delegate per event type. Adding a listener chains it on,
 * removing takes it off, and dispatch invokes the chain registered for T. The state is
 * process-wide, so a listener stays until it is removed.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Hands each dispatched event to every listener added for its type.
/// </summary>
public static class EventsBusV2
{
    private static Dictionary<Type, Delegate> listeners = new Dictionary<Type, Delegate>();

    public static void AddEventListener<T>(Action<T> listener)
    {
        Delegate current;
        listeners.TryGetValue(typeof(T), out current);
        listeners[typeof(T)] = Delegate.Combine(current, listener);
    }

    public static void RemoveEventListener<T>(Action<T> listener)
    {
        Delegate current;
        if (listeners.TryGetValue(typeof(T), out current))
            listeners[typeof(T)] = Delegate.Remove(current, listener);
    }

    public static void DispatchEvent<T>(T e)
    {
        Delegate current;
        listeners.TryGetValue(typeof(T), out current);
        (current as Action<T>)?.Invoke(e);
    }
}
