using System;
using System.Collections.Generic;
using UnityEngine;
using sdolib;

/// <summary>
/// Sends the game's messages through its connection, and hands each message that comes back, on
/// the main thread, to the handlers registered for its id or its type and to the WaitForResp
/// waiting for its type.
/// </summary>
public class NetworkManager : SingletonBehaviour<NetworkManager>
{
    INetConnection m_Connection;
    // By message id (ushort) or message type.
    readonly Dictionary<object, List<Action<object>>> m_Handlers = new Dictionary<object, List<Action<object>>>();
    readonly Dictionary<Type, Queue<Action<object>>> m_Waiters = new Dictionary<Type, Queue<Action<object>>>();
    readonly Queue<object> m_Received = new Queue<object>();

    public bool connected
    {
        get { return m_Connection != null; }
    }

    public void Connect(INetConnection connection)
    {
        m_Connection = connection;
    }

    /// <summary>
    /// Adds a handler for the messages of one id; the same handler is added once.
    /// </summary>
    public void Register(ushort id, Action<object> handler)
    {
        Add(id, handler);
    }

    /// <summary>
    /// Adds a handler for the messages of one type; the same handler is added once.
    /// </summary>
    public void Register(Type msgType, Action<object> handler)
    {
        Add(msgType, handler);
    }

    public void Unregister(Type msgType, Action<object> handler)
    {
        List<Action<object>> handlers;
        if (m_Handlers.TryGetValue(msgType, out handlers))
        {
            handlers.Remove(handler);
        }
    }

    void Add(object key, Action<object> handler)
    {
        List<Action<object>> handlers;
        if (!m_Handlers.TryGetValue(key, out handlers))
        {
            handlers = new List<Action<object>>();
            m_Handlers.Add(key, handlers);
        }
        if (!handlers.Contains(handler))
        {
            handlers.Add(handler);
        }
    }

    public void sendOneMsg(object msg)
    {
        if (m_Connection == null)
        {
            DebugerLog.LogWarning("Not connected, not sent: " + msg.GetType().Name);
            return;
        }
        m_Connection.Send(msg);
    }

    /// <summary>
    /// Calls onResp with the next message of that type that comes back, in the order asked.
    /// </summary>
    public void WaitFor(Type respType, Action<object> onResp)
    {
        Queue<Action<object>> waiters;
        if (!m_Waiters.TryGetValue(respType, out waiters))
        {
            waiters = new Queue<Action<object>>();
            m_Waiters.Add(respType, waiters);
        }
        waiters.Enqueue(onResp);
    }

    /// <summary>
    /// Takes a message from the connection; it is handed on at the next frame.
    /// </summary>
    public void Receive(object msg)
    {
        lock (m_Received)
        {
            m_Received.Enqueue(msg);
        }
    }

    public string GetErrorMessage(int errorCode)
    {
        return ErrorReader.GetErrorMessage(errorCode);
    }

    void Update()
    {
        while (true)
        {
            object msg;
            lock (m_Received)
            {
                if (m_Received.Count == 0)
                {
                    return;
                }
                msg = m_Received.Dequeue();
            }
            Dispatch(msg);
        }
    }

    void Dispatch(object msg)
    {
        ushort id;
        if (SDO.MsgIdTable.TryGetId(msg.GetType(), out id))
        {
            Handle(id, msg);
        }
        Handle(msg.GetType(), msg);
        Queue<Action<object>> waiters;
        if (m_Waiters.TryGetValue(msg.GetType(), out waiters) && waiters.Count > 0)
        {
            waiters.Dequeue()(msg);
        }
    }

    void Handle(object key, object msg)
    {
        List<Action<object>> handlers;
        if (!m_Handlers.TryGetValue(key, out handlers))
        {
            return;
        }
        foreach (Action<object> handler in handlers.ToArray())
        {
            try
            {
                handler(msg);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
