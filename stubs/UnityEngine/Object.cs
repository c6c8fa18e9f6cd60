// Stand-in for the Unity engine: Object, the base class of everything the engine owns
// (instance ids, names, Destroy/Instantiate, and the "destroyed object equals null" comparison).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61,
    }

    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
        public MissingReferenceException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class Object
    {
        static int s_nextInstanceId;

        internal int m_instanceId;
        internal string m_name = "";
        internal bool m_destroyed;
        internal bool m_destroyPending;

        public Object()
        {
            m_instanceId = -(++s_nextInstanceId);
        }

        public string name
        {
            get { return GetNameInternal(); }
            set { SetNameInternal(value); }
        }

        internal virtual string GetNameInternal() { return m_name; }
        internal virtual void SetNameInternal(string value) { m_name = value ?? ""; }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_instanceId; }

        /// <summary>False once destroyed; components also need a GameObject (a MonoBehaviour made with
        /// `new` has none and compares equal to null, as in Unity).</summary>
        internal virtual bool IsAlive { get { return !m_destroyed; } }

        /// <summary>Extension point for engine types that keep state outside serialized fields:
        /// called on the fresh clone after Instantiate copied the original's fields.</summary>
        internal virtual void OnCloned(Object original) { }

        internal Object MemberwiseCloneInternal()
        {
            var clone = (Object)MemberwiseClone();
            clone.m_instanceId = -(++s_nextInstanceId);
            clone.m_destroyed = false;
            clone.m_destroyPending = false;
            return clone;
        }

        // ---- comparison: a destroyed object compares equal to null ----

        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = ReferenceEquals(lhs, null);
            bool rhsNull = ReferenceEquals(rhs, null);
            if (lhsNull && rhsNull) return true;
            if (rhsNull) return !lhs.IsAlive;
            if (lhsNull) return !rhs.IsAlive;
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
        public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

        public override bool Equals(object other)
        {
            if (other == null) return !IsAlive;
            var o = other as Object;
            if (ReferenceEquals(o, null)) return false;
            return CompareBaseObjects(this, o);
        }

        public override int GetHashCode() { return m_instanceId; }

        public override string ToString()
        {
            if (!IsAlive) return "null";
            return name + " (" + GetType().FullName + ")";
        }

        // ---- destruction ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            Lifecycle.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            // The allowDestroyingAssets argument is ignored in this stub, unlike Unity, which
            // refuses to destroy an asset unless it is true and logs an error instead.
            Lifecycle.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // There is only one scene here; nothing is unloaded by scene loads.
            var go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component c) go = c.m_gameObject;
            // This stub does not check for a root: Unity applies DontDestroyOnLoad only to root
            // GameObjects and warns otherwise, while here a child GameObject, or the GameObject of
            // a child's component, is flagged too.
            if (!ReferenceEquals(go, null)) go.m_dontDestroyOnLoad = true;
        }

        // ---- instantiation ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, false, false, false, default(Vector3), default(Quaternion));
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent, true, false, false, default(Vector3), default(Quaternion));
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Instantiate(original, parent, true, instantiateInWorldSpace, false, default(Vector3), default(Quaternion));
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, null, false, false, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Instantiate(original, parent, true, false, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        // ---- finding (active scene objects only, as in Unity) ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in SceneRegistry.FindObjectsOfType(type))
                return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in SceneRegistry.FindObjectsOfType(typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return new List<Object>(SceneRegistry.FindObjectsOfType(type)).ToArray();
        }
    }
}
