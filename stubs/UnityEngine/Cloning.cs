// Stand-in for the Unity engine: Instantiate (deep copy of a GameObject hierarchy through the
// serialized fields, with references inside the copied hierarchy pointing to the copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// Unity's serialization follows [Serializable] and [NonSerialized], which .NET marks obsolete for its own use.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    /// <summary>Unity's serialization rules: which fields a copy carries over.</summary>
    internal static class Serialization
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_engineState = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_serializableType = new Dictionary<Type, bool>();

        static readonly Type[] s_engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject), typeof(object) };

        static bool IsEngineBase(Type t) { return Array.IndexOf(s_engineBases, t) >= 0; }

        internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        /// <summary>Public or [SerializeField] instance fields of serializable types, base classes included.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_serialized.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            var chain = new List<Type>();
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType) chain.Add(t);
            chain.Reverse();
            foreach (var t in chain)
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsSerializableFieldType(f.FieldType)) continue;
                    list.Add(f);
                }
            fields = list.ToArray();
            s_serialized[type] = fields;
            return fields;
        }

        /// <summary>For engine stand-in types: all instance fields below the engine base classes (the
        /// native state a real engine object would carry into a copy).</summary>
        internal static FieldInfo[] EngineStateFields(Type type)
        {
            FieldInfo[] fields;
            if (s_engineState.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                if (!IsEngineType(t)) continue;
                foreach (var f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsLiteral) list.Add(f);
            }
            fields = list.ToArray();
            s_engineState[type] = fields;
            return fields;
        }

        internal static bool IsSerializableFieldType(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }

        static bool IsSerializableElement(Type t)
        {
            bool result;
            if (s_serializableType.TryGetValue(t, out result)) return result;
            s_serializableType[t] = false; // guards against recursion
            result = ComputeSerializable(t);
            s_serializableType[t] = result;
            return result;
        }

        static bool ComputeSerializable(Type t)
        {
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return false;
            if (t == typeof(IntPtr) || t == typeof(UIntPtr)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition || t.IsPointer) return false;
            // Any closed generic type other than List<T> is never serialized in this stub, since
            // List<T> is caught before this line. Unity, by contrast, serializes fields whose type
            // is a closed generic [Serializable] class or struct.
            if (t.IsGenericType) return false;
            if (IsEngineType(t)) return t.IsValueType || (t.Attributes & TypeAttributes.Serializable) != 0;
            if (t.Assembly == typeof(object).Assembly) return false;
            var asmName = t.Assembly.GetName().Name ?? "";
            if (asmName.StartsWith("System", StringComparison.Ordinal) || asmName.StartsWith("Microsoft", StringComparison.Ordinal)) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }
    }

    /// <summary>One copy operation: original objects to their copies.</summary>
    internal sealed class CloneContext
    {
        readonly Dictionary<Object, Object> m_map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);

        public void Add(Object original, Object copy) { m_map[original] = copy; }

        public Object Remap(Object o)
        {
            Object copy;
            return m_map.TryGetValue(o, out copy) ? copy : o;
        }

        public Object Get(Object original)
        {
            Object copy;
            m_map.TryGetValue(original, out copy);
            return copy;
        }

        /// <summary>A deep copy of a serialized value: Object references remapped, arrays, lists and
        /// [Serializable] classes copied, everything else as is.</summary>
        public object CopyValue(object value, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return Remap(o);
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (depth > 10) return t.IsValueType ? value : null;
            if (t.IsArray)
            {
                var src = (Array)value;
                if (src.Rank != 1) return value;
                var dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), depth + 1), i);
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)value;
                var dst = (IList)Activator.CreateInstance(t, src.Count);
                foreach (var item in src) dst.Add(CopyValue(item, depth + 1));
                return dst;
            }
            if (t.IsValueType)
            {
                var fields = Serialization.SerializedFields(t);
                if (fields.Length == 0) return value;
                object box = value; // already a boxed copy
                foreach (var f in fields) f.SetValue(box, CopyValue(f.GetValue(box), depth + 1));
                return box;
            }
            if (Serialization.IsSerializableFieldType(t) && !typeof(Delegate).IsAssignableFrom(t))
            {
                object copy;
                try { copy = Activator.CreateInstance(t, true); }
                catch { copy = RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(value, copy, Serialization.SerializedFields(t), depth + 1);
                return copy;
            }
            return value;
        }

        public void CopyFields(object from, object to, FieldInfo[] fields, int depth)
        {
            foreach (var f in fields)
            {
                try { f.SetValue(to, CopyValue(f.GetValue(from), depth)); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool hasParent, bool worldStays,
            bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (hasParent && parent == null) { parent = null; hasParent = false; }
            GameObject srcGo = original as GameObject;
            if (srcGo == null && original is Component comp) srcGo = comp.m_gameObject;
            if (srcGo == null) return CloneAsset(original);

            var ctx = new CloneContext();
            var root = CloneHierarchy(srcGo, ctx);
            CopyComponents(srcGo, ctx);
            root.m_name = srcGo.m_name + "(Clone)";

            var t = root.m_transform;
            var srcT = srcGo.m_transform;
            bool inScene = parent == null || parent.m_gameObject.m_inScene;
            if (parent != null) t.AttachRaw(parent);
            if (inScene)
            {
                SceneRegistry.SetInScene(root, true);
                if (parent == null) SceneRegistry.AddRoot(root);
            }
            if (hasPose)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if ((parent != null && worldStays) || (!hasParent && srcT.m_parent != null))
            {
                // In world space: the copy takes the original's world pose.
                t.position = srcT.position;
                t.rotation = srcT.rotation;
                if (parent == null) t.m_localScale = srcT.lossyScale;
            }
            if (inScene) Lifecycle.RefreshSubtree(root);
            return ctx.Get(original);
        }

        /// <summary>Builds the copy's GameObjects and components (blank) outside the scene.</summary>
        static GameObject CloneHierarchy(GameObject src, CloneContext ctx)
        {
            var go = GameObject.CreateDetached(src.m_name);
            go.m_activeSelf = src.m_activeSelf;
            go.m_placeholder = src.m_placeholder;
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            go.hideFlags = src.hideFlags;
            var t = go.m_transform;
            var st = src.m_transform;
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            ctx.Add(src, go);
            ctx.Add(st, t);
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy;
                try { copy = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e, c);
                    continue;
                }
                Lifecycle.Attach(go, copy);
                ctx.Add(c, copy);
            }
            foreach (var child in st.m_children)
            {
                if (child.m_gameObject.m_destroyed) continue;
                var childCopy = CloneHierarchy(child.m_gameObject, ctx);
                childCopy.m_transform.AttachRaw(t);
            }
            return go;
        }

        /// <summary>Copies the serialized fields of every component, once all copies exist.</summary>
        static void CopyComponents(GameObject src, CloneContext ctx)
        {
            foreach (var c in src.m_components)
            {
                if (c is Transform) continue;
                var copy = ctx.Get(c) as Component;
                if (copy == null) continue;
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                var type = c.GetType();
                ctx.CopyFields(c, copy, Serialization.SerializedFields(type), 0);
                var engine = Serialization.EngineStateFields(type);
                if (engine.Length > 0) ctx.CopyFields(c, copy, engine, 0);
                copy.OnCloned(c);
            }
            foreach (var child in src.m_transform.m_children)
                if (!child.m_gameObject.m_destroyed) CopyComponents(child.m_gameObject, ctx);
        }

        /// <summary>Copies an asset (ScriptableObject, TextAsset, engine assets).</summary>
        static Object CloneAsset(Object original)
        {
            var type = original.GetType();
            Object copy;
            if (Serialization.IsEngineType(type))
            {
                copy = original.MemberwiseCloneInternal();
            }
            else
            {
                copy = (Object)Activator.CreateInstance(type, true);
                var ctx = new CloneContext();
                ctx.Add(original, copy);
                ctx.CopyFields(original, copy, Serialization.SerializedFields(type), 0);
            }
            copy.m_name = original.m_name + "(Clone)";
            copy.OnCloned(original);
            if (copy is ScriptableObject so) so.RunCreateMessages();
            return copy;
        }
    }
}
