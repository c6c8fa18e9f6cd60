using System;
using System.Collections.Generic;

/// <summary>
/// Adds its owner's handlers to event lists and takes them all out again when the owner is
/// destroyed.
/// </summary>
public class ActionObserver
{
    readonly List<Action> m_Undo = new List<Action>();

    public void Add(List<Action> actions, Action action)
    {
        WeakAction.Add(actions, action);
        m_Undo.Add(() => actions.Remove(action));
    }

    public void Add<T>(List<Action<T>> actions, Action<T> action)
    {
        WeakAction.Add(actions, action);
        m_Undo.Add(() => actions.Remove(action));
    }

    public void Add<T1, T2>(List<Action<T1, T2>> actions, Action<T1, T2> action)
    {
        WeakAction.Add(actions, action);
        m_Undo.Add(() => actions.Remove(action));
    }

    public void RemoveAll()
    {
        foreach (Action undo in m_Undo)
        {
            undo();
        }
        m_Undo.Clear();
    }
}
