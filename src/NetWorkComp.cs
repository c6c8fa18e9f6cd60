/*
 * Routes network notifications to components by reflection. Register walks a component's type up
 * to, but not including, MonoBehaviour and picks every method whose name ends in "Noti" and that
 * takes one parameter whose type name equals the method name. Each such method gets a wrapper
 * registered with NetworkManager. The wrappers are remembered so OnDestroy can unregister every
 * one, as long as NetworkManager still exists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Hands each notification that comes back to the method of a registered component that is named
/// after the notification's type and takes it, for as long as this object lives.
/// </summary>
public class NetWorkComp : MonoBehaviour
{
    readonly List<KeyValuePair<Type, Action<object>>> m_Handlers = new List<KeyValuePair<Type, Action<object>>>();
    readonly List<Component> m_Targets = new List<Component>();

    public void Register(Component target)
    {
        // A component registered twice is scanned only once, so its handlers are not doubled.
        if (m_Targets.Contains(target))
        {
            return;
        }
        m_Targets.Add(target);
        // DeclaredOnly makes each level list only its own methods, so walking BaseType visits
        // every method once.
        for (Type type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                ParameterInfo[] parameters = method.GetParameters();
                // For example PDBSendRedBagNoti(PDBSendRedBagNoti msg) matches: it has one
                // parameter, its type name equals the method name, and the name ends in Noti. Only
                // the short type name is compared, not its namespace.
                if (parameters.Length == 1 && parameters[0].ParameterType.Name == method.Name && method.Name.EndsWith("Noti"))
                {
                    MethodInfo handler = method;
                    // The MethodInfo is copied into a local inside the loop, so each lambda
                    // invokes its own method on this target.
                    Action<object> action = msg => handler.Invoke(target, new object[] { msg });
                    m_Handlers.Add(new KeyValuePair<Type, Action<object>>(parameters[0].ParameterType, action));
                    NetworkManager.instance.Register(parameters[0].ParameterType, action);
                }
            }
        }
    }

    void OnDestroy()
    {
        if (!NetworkManager.hasInstance())
        {
            return;
        }
        foreach (KeyValuePair<Type, Action<object>> pair in m_Handlers)
        {
            NetworkManager.instance.Unregister(pair.Key, pair.Value);
        }
    }
}
