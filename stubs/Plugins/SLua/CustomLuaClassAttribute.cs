// Stand-in for the SLua package: CustomLuaClassAttribute, the mark on a game class that Lua
// scripts may use by its name (LuaComponet gives each of its scripts every class so marked).
using System;

namespace SLua
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface, Inherited = false)]
    public class CustomLuaClassAttribute : Attribute
    {
    }
}
