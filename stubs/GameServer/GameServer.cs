// Stand-in for the game's server, in process, at the other end of NetworkManager's connection.
// It does not play the game: it answers each request with the reply it was given for that
// request type, else with a new reply of the matching type (XxxReq -> XxxResp) and error code 0,
// each time a fresh copy, as a real connection delivers; it pushes the notifications it is handed; it records every request it received.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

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
        if (m_Replies.TryGetValue(msg.GetType(), out reply))
        {
            reply = Copy(reply);
        }
        else
        {
            reply = NewReply(msg.GetType());
        }
        if (reply != null)
        {
            NetworkManager.instance.Receive(reply);
        }
    }

    /// <summary>
    /// A deep copy of a message, as the game gets it from the wire.
    /// </summary>
    static object Copy(object value)
    {
        if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
        {
            return value;
        }
        Type type = value.GetType();
        Array array = value as Array;
        if (array != null)
        {
            Array copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++)
            {
                copy.SetValue(Copy(array.GetValue(i)), i);
            }
            return copy;
        }
        IList list = value as IList;
        if (list != null && type.IsGenericType)
        {
            IList copy = (IList)Activator.CreateInstance(type);
            foreach (object item in list)
            {
                copy.Add(Copy(item));
            }
            return copy;
        }
        IDictionary map = value as IDictionary;
        if (map != null && type.IsGenericType)
        {
            IDictionary copy = (IDictionary)Activator.CreateInstance(type);
            foreach (DictionaryEntry entry in map)
            {
                copy.Add(Copy(entry.Key), Copy(entry.Value));
            }
            return copy;
        }
        object result = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.FieldType.IsPrimitive && !field.FieldType.IsEnum)
                {
                    field.SetValue(result, Copy(field.GetValue(value)));
                }
            }
        }
        return result;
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
