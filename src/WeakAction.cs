using System;
using System.Collections.Generic;

/// <summary>
/// Event lists kept as List&lt;Action&gt;: a handler whose owner (a Unity object) has been destroyed
/// is dropped instead of called.
/// </summary>
public static class WeakAction
{
    public static void Add(List<Action> actions, Action action)
    {
        AddOnce(actions, action);
    }

    public static void Add<T>(List<Action<T>> actions, Action<T> action)
    {
        AddOnce(actions, action);
    }

    public static void Add<T1, T2>(List<Action<T1, T2>> actions, Action<T1, T2> action)
    {
        AddOnce(actions, action);
    }

    public static void Execute(List<Action> actions)
    {
        foreach (Action action in Alive(actions))
        {
            action();
        }
    }

    public static void Execute<T>(List<Action<T>> actions, T arg)
    {
        foreach (Action<T> action in Alive(actions))
        {
            action(arg);
        }
    }

    public static void Execute<T1, T2>(List<Action<T1, T2>> actions, T1 arg1, T2 arg2)
    {
        foreach (Action<T1, T2> action in Alive(actions))
        {
            action(arg1, arg2);
        }
    }

    static void AddOnce<D>(List<D> actions, D action) where D : Delegate
    {
        if (!actions.Contains(action))
        {
            actions.Add(action);
        }
    }

    // The handlers still alive, in order; the dead ones leave the list.
    static D[] Alive<D>(List<D> actions) where D : Delegate
    {
        actions.RemoveAll(action => action.Target is UnityEngine.Object && (UnityEngine.Object)action.Target == null);
        return actions.ToArray();
    }
}
