using System;
using System.Collections.Generic;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using UnityEngine;

/// <summary>
/// Runs a Lua script for its GameObject, in a Lua state of its own. The script's global functions
/// are called by name with CallSelfLuaFunction, and SetProperty hands a C# value to the script as
/// a global variable. C# objects given to Lua can be used from it (fields, properties, methods).
/// The script also sees its GameObject as the global gameObject, and each game class marked
/// [CustomLuaClass] under its name (its static members); print writes to the game's log. A Lua
/// error is logged and the call returns null, as the game goes on.
/// </summary>
public class LuaComponet : MonoBehaviour
{
    Script m_Script;
    // Every property set so far, so a script loaded later sees them too.
    readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

    static readonly List<Type> s_LuaClasses = new List<Type>();

    static LuaComponet()
    {
        MoonSharp.Interpreter.UserData.RegistrationPolicy = InteropRegistrationPolicy.Automatic;
        foreach (Type type in typeof(LuaComponet).Assembly.GetTypes())
        {
            if (type.IsDefined(typeof(SLua.CustomLuaClassAttribute), false))
            {
                s_LuaClasses.Add(type);
            }
        }
    }

    /// <summary>
    /// Loads the script and runs its main chunk (which defines its functions), in place of any
    /// script loaded before. The properties already set are kept.
    /// </summary>
    public void SetLuaString(string luaText)
    {
        m_Script = NewScript();
        try
        {
            m_Script.DoString(luaText, null, name);
        }
        catch (InterpreterException e)
        {
            sdolib.DebugerLog.LogError(string.Format("LuaComponet {0}: {1}", name, e.DecoratedMessage));
        }
    }

    /// <summary>
    /// Sets the script's global variable of that name (nil for null).
    /// </summary>
    public void SetProperty(string key, object value)
    {
        m_Properties[key] = value;
        if (m_Script == null)
        {
            m_Script = NewScript();
        }
        m_Script.Globals[key] = DynValue.FromObject(m_Script, value);
    }

    /// <summary>
    /// Calls the script's global function of that name with the arguments, and returns its first
    /// result (a Lua number comes back as a double). Nothing happens, and null comes back, when
    /// the script has no such function.
    /// </summary>
    public object CallSelfLuaFunction(string funcName, params object[] args)
    {
        if (m_Script == null)
        {
            return null;
        }
        DynValue func = m_Script.Globals.Get(funcName);
        if (func.Type != DataType.Function && func.Type != DataType.ClrFunction)
        {
            return null;
        }

        if (args == null)
        {
            args = new object[0];
        }
        DynValue[] luaArgs = new DynValue[args.Length];
        for (int i = 0; i < args.Length; ++i)
        {
            luaArgs[i] = DynValue.FromObject(m_Script, args[i]);
        }

        try
        {
            DynValue result = m_Script.Call(func, luaArgs).ToScalar();
            return result.IsNil() ? null : result.ToObject();
        }
        catch (InterpreterException e)
        {
            sdolib.DebugerLog.LogError(string.Format("LuaComponet {0}.{1}: {2}", name, funcName, e.DecoratedMessage));
            return null;
        }
    }

    Script NewScript()
    {
        // No file or OS access: scripts come from the game, not from the disk.
        Script script = new Script(CoreModules.Preset_SoftSandbox | CoreModules.LoadMethods);
        script.Options.DebugPrint = message => sdolib.DebugerLog.Log(message);
        script.Globals["dofile"] = DynValue.Nil;
        script.Globals["loadfile"] = DynValue.Nil;
        script.Globals["require"] = DynValue.Nil;
        // Scripts written for Lua 5.1 run a string with loadstring.
        script.Globals["loadstring"] = script.Globals.Get("load");
        foreach (Type type in s_LuaClasses)
        {
            script.Globals[type.Name] = MoonSharp.Interpreter.UserData.CreateStatic(type);
        }
        script.Globals["gameObject"] = DynValue.FromObject(script, gameObject);
        foreach (KeyValuePair<string, object> property in m_Properties)
        {
            script.Globals[property.Key] = DynValue.FromObject(script, property.Value);
        }
        return script;
    }
}
