// Stand-in for the Unity engine: blank placeholder prefabs standing for missing art. Loading a prefab
// that does not exist gives a GameObject carrying the script of that name, its object fields filled
// with blank children; Find/GetComponent/GetChild on a placeholder make what the real prefab would hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        /// <summary>Children of a placeholder filled for an array or list field.</summary>
        internal const int ListCount = 3;
        /// <summary>Fields are filled on components made at levels below this.</summary>
        internal const int MaxFillLevel = 12;

        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

        internal static string LastSegment(string path)
        {
            var p = path.TrimEnd('/');
            int slash = p.LastIndexOf('/');
            return slash < 0 ? p : p.Substring(slash + 1);
        }

        /// <summary>The blank prefab for a resources path (made once per path).</summary>
        internal static GameObject GetPrefab(string path)
        {
            GameObject go;
            if (s_prefabs.TryGetValue(path, out go) && go) return go;
            var name = LastSegment(path);
            go = GameObject.CreateDetached(name);
            go.m_placeholder = true;
            var script = TypeIndex.FindMonoBehaviour(name) ?? TypeIndex.FindMonoBehaviour(UIPathEntry(path));
            if (script != null) Lifecycle.AddComponent(go, script, 0);
            s_prefabs[path] = go;
            return go;
        }

        /// <summary>The name of the game's UIPath entry that holds the path, or null: a prefab whose
        /// name names no script carries the script its entry is named after.</summary>
        static string UIPathEntry(string path)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var table = asm.GetType("UIPath");
                if (table == null) continue;
                foreach (var f in table.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (f.FieldType == typeof(string) && string.Equals(f.GetValue(null) as string, path, StringComparison.OrdinalIgnoreCase))
                        return f.Name;
            }
            return null;
        }

        internal static GameObject MakeChild(GameObject parent, string name)
        {
            var go = GameObject.CreateDetached(name);
            go.m_placeholder = true;
            go.m_transform.AttachRaw(parent.m_transform);
            if (parent.m_inScene)
            {
                SceneRegistry.SetInScene(go, true);
                Lifecycle.RefreshSubtree(go);
            }
            return go;
        }

        /// <summary>Transform.Find on a placeholder: makes the missing part of the path.</summary>
        internal static Transform MakePath(Transform from, string path)
        {
            var t = from;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                if (part == "..")
                {
                    if (t.m_parent == null) return null;
                    t = t.m_parent;
                    continue;
                }
                Transform next = null;
                foreach (var child in t.m_children)
                    if (child.m_gameObject.m_name == part) { next = child; break; }
                t = next ?? (part == "Grid" ? TakeWrapList(t) : null) ?? MakeChild(t.m_gameObject, part).m_transform;
            }
            return t;
        }

        /// <summary>The Grid a panel's code finds under its scroll view is, in the art, the panel's
        /// wrap list: the first wrap list that a field of the placeholder holds in a frame of its own
        /// is moved there under that name, so the rows the code binds are the rows the list binds.</summary>
        static Transform TakeWrapList(Transform scroll)
        {
            if (scroll.m_gameObject.m_name.Replace(" ", "").ToLowerInvariant() != "scrollview") return null;
            for (var owner = scroll.m_parent; owner != null; owner = owner.m_parent)
                foreach (var frame in owner.m_children)
                {
                    var name = frame.m_gameObject.m_name;
                    if (!name.EndsWith("Frame", StringComparison.Ordinal)) continue;
                    var list = frame.FindPath("Scroll View/" + name.Substring(0, name.Length - 5));
                    if (list == null || scroll.IsChildOf(list) || list.m_gameObject.FindComponent(TypeIndex.FindComponentType("UIWrapContentEx")) == null) continue;
                    list.m_gameObject.m_name = "Grid";
                    list.SetParent(scroll, false);
                    GiveScrollView(scroll.m_gameObject, 1);
                    return list;
                }
            return null;
        }

        /// <summary>GetComponent on a placeholder: a missing concrete component is added blank.</summary>
        internal static Component MakeMissingComponent(GameObject go, Type type)
        {
            if (!Lifecycle.IsConcreteComponent(type)) return null;
            // A wrap list sits in a scroll view of its own, as NGUI's wrap content does.
            if (type.Name == "UIWrapContentEx" && go.m_transform.m_parent != null) GiveScrollView(go.m_transform.m_parent.m_gameObject, 1);
            var c = Lifecycle.AddComponent(go, type, 1);
            // The real prefab holds it, so it comes before what the code added at run time and
            // gets a message (a tap) first.
            if (c != null && go.m_components.Remove(c)) go.m_components.Insert(1, c);
            return c;
        }

        /// <summary>Fills the empty object fields of a placeholder's component with blank children,
        /// whose components get theirs filled the same way (a type is not filled again inside itself).</summary>
        internal static void FillFields(Component c, int level)
        {
            if (level >= MaxFillLevel || !s_filling.Add(c.GetType())) return;
            try { FillFieldsOf(c, level); }
            finally { s_filling.Remove(c.GetType()); }
        }

        static readonly HashSet<Type> s_filling = new HashSet<Type>();

        static void FillFieldsOf(Component c, int level)
        {
            var go = c.m_gameObject;
            foreach (var f in Serialization.SerializedFields(c.GetType()))
            {
                var ft = f.FieldType;
                try
                {
                    if (ft.IsArray)
                    {
                        var et = ft.GetElementType();
                        var arr = f.GetValue(c) as Array;
                        // As Unity does, a serialized array is never null.
                        if (!Fillable(et))
                        {
                            if (arr == null) f.SetValue(c, Array.CreateInstance(et, 0));
                            continue;
                        }
                        if (arr == null || arr.Length == 0)
                        {
                            arr = Array.CreateInstance(et, ListCount);
                            f.SetValue(c, arr);
                        }
                        // A sized array the script made itself gets its empty slots filled.
                        for (int i = 0; i < arr.Length; i++)
                        {
                            if (!(arr.GetValue(i) as Object)) arr.SetValue(MakeFor(go, f.Name + i, et, level), i);
                        }
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var et = ft.GetGenericArguments()[0];
                        var list = f.GetValue(c) as IList;
                        if (!Fillable(et))
                        {
                            if (list == null) f.SetValue(c, Activator.CreateInstance(ft));
                            continue;
                        }
                        if (list != null && list.Count > 0) continue;
                        if (list == null) list = (IList)Activator.CreateInstance(ft);
                        for (int i = 0; i < ListCount; i++) list.Add(MakeFor(go, f.Name + i, et, level));
                        f.SetValue(c, list);
                    }
                    else if (ft == typeof(string))
                    {
                        if (f.GetValue(c) == null) f.SetValue(c, string.Empty);
                    }
                    else if (Fillable(ft))
                    {
                        var current = f.GetValue(c) as Object;
                        if (current) continue;
                        f.SetValue(c, MakeFor(go, f.Name, ft, level));
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c);
                }
            }
        }

        static bool Fillable(Type t)
        {
            return t == typeof(GameObject) || t == typeof(Transform) || Lifecycle.IsConcreteComponent(t);
        }

        static Object MakeFor(GameObject parent, string name, Type type, int level)
        {
            // A wrap list sits in a scroll view inside a frame of its own, as NGUI's wrap content does.
            if (type.Name == "UIWrapContentEx")
            {
                parent = MakeChild(MakeChild(parent, name + "Frame"), "Scroll View");
                GiveScrollView(parent, level + 1);
            }
            var child = MakeChild(parent, name);
            if (type == typeof(GameObject)) return child;
            if (type == typeof(Transform)) return child.m_transform;
            return Lifecycle.AddComponent(child, type, level + 1);
        }

        static void GiveScrollView(GameObject go, int level)
        {
            var scrollType = TypeIndex.FindComponentType("UIScrollView");
            if (scrollType != null && go.FindComponent(scrollType) == null) Lifecycle.AddComponent(go, scrollType, level);
        }

        internal static void Reset() { s_prefabs.Clear(); }
    }
}
