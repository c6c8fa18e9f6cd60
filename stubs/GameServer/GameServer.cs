// Stand-in for the game's server, in process, at the other end of NetworkManager's connection.
// It does not play the game: it answers each request with the reply it was given for that
// request type, else with a new reply of the matching type (XxxReq -> XxxResp) and error code 0;
// it pushes the notifications it is handed; it records every request it received.
using System;
using System.Collections.Generic;

public class GameServer : INetConnection
{
    readonly Dictionary<Type, object> m_Replies = new Dictionary<Type, object>();

    /// <summary>
    /// Every request received, in order.
    /// </summary>
    public readonly List<object> received = new List<object>();

    /// <summary>
    /// From now on every TReq is answered with reply.
    /// </summary>
    public void SetReply<TReq>(object reply)
    {
        m_Replies[typeof(TReq)] = reply;
    }

    /// <summary>
    /// Sends a notification to the game.
    /// </summary>
    public void Push(object noti)
    {
        NetworkManager.instance.Receive(noti);
    }

    /// <summary>
    /// The last TReq received, or null.
    /// </summary>
    public TReq Last<TReq>() where TReq : class
    {
        for (int i = received.Count - 1; i >= 0; i--)
        {
            TReq req = received[i] as TReq;
            if (req != null)
            {
                return req;
            }
        }
        return null;
    }

    public void Send(object msg)
    {
        received.Add(msg);
        object reply;
        if (!m_Replies.TryGetValue(msg.GetType(), out reply))
        {
            reply = NewReply(msg.GetType());
        }
        if (reply != null)
        {
            NetworkManager.instance.Receive(reply);
        }
    }

    static object NewReply(Type reqType)
    {
        if (!reqType.FullName.EndsWith("Req"))
        {
            return null;
        }
        string respName = reqType.FullName.Substring(0, reqType.FullName.Length - 3) + "Resp";
        Type respType = reqType.Assembly.GetType(respName);
        return respType == null ? null : Activator.CreateInstance(respType);
    }
}
