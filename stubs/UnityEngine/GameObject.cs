// Stand-in for the Unity engine: GameObject (active state, components, tags, finding, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's GameObject over an in-memory hierarchy. Each object owns a Transform as its
    /// first component and registers as a scene root unless it is made detached. Component, message
    /// and find calls are answered by walking Transform parents and children, and an object counts
    /// as active only if every ancestor's active flag is set. Objects marked as placeholders make
    /// missing components on request instead of returning null.
    /// </summary>
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5,
    }

    public sealed class GameObject : Object
    {
        internal Transform m_transform;
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        /// <summary>Part of the running scene (false for loaded prefabs and their children).</summary>
        internal bool m_inScene;
        /// <summary>Stands for missing art: Find/GetComponent make what is missing.</summary>
        internal bool m_placeholder;
        internal bool m_dontDestroyOnLoad;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            Init(name, true);
        }

        public GameObject(string name, params Type[] components)
        {
            Init(name, true);
            if (components != null)
                foreach (var t in components)
                    AddComponent(t);
        }

        struct DetachedTag { }

        GameObject(string name, bool inScene, DetachedTag tag)
        {
            Init(name, inScene);
        }

        /// <summary>A GameObject outside the scene (prefab asset, clone under construction).</summary>
        internal static GameObject CreateDetached(string name)
        {
            return new GameObject(name, false, default(DetachedTag));
        }

        void Init(string name, bool inScene)
        {
            m_name = name ?? "";
            m_inScene = inScene;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (inScene) SceneRegistry.AddRoot(this);
        }

        internal void ThrowIfDestroyed()
        {
            if (m_destroyed)
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
        }

        /// <summary>In the scene and active in the hierarchy: its scripts run.</summary>
        internal bool IsLive { get { return m_inScene && !m_destroyed && activeInHierarchy; } }

        public Transform transform
        {
            get { ThrowIfDestroyed(); return m_transform; }
        }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any int is kept here, unlike Unity, which accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool isStatic { get; set; }

        public string tag
        {
            get { return m_tag; }
            // Any tag string is accepted and null or empty becomes Untagged, unlike Unity, which
            // rejects a tag not defined in the project.
            set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) { return m_tag == tag; }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            ThrowIfDestroyed();
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Lifecycle.RefreshSubtree(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            ThrowIfDestroyed();
            return Lifecycle.AddComponent(this, componentType, -1);
        }

        internal Component FindComponent(Type type)
        {
            for (int i = 0; i < m_components.Count; i++)
            {
                var c = m_components[i];
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        /// <summary>GetComponent; on a placeholder a missing concrete component is made blank.</summary>
        internal Component GetOrMakeComponent(Type type)
        {
            var c = FindComponent(type);
            if (c == null && m_placeholder && !m_destroyed)
                c = Placeholders.MakeMissingComponent(this, type);
            return c;
        }

        public T GetComponent<T>()
        {
            ThrowIfDestroyed();
            return (T)(object)GetOrMakeComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            ThrowIfDestroyed();
            return GetOrMakeComponent(type);
        }

        public Component GetComponent(string type)
        {
            ThrowIfDestroyed();
            foreach (var c in m_components)
                if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            if (m_placeholder)
            {
                var t = TypeIndex.FindComponentType(type);
                if (t != null) return GetOrMakeComponent(t);
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            ThrowIfDestroyed();
            results.Clear();
            foreach (var c in m_components)
                if (c is T t) results.Add(t);
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            GetComponents(type, list);
            return list.ToArray();
        }

        public void GetComponents(Type type, List<Component> results)
        {
            ThrowIfDestroyed();
            results.Clear();
            foreach (var c in m_components)
                if (type.IsInstanceOfType(c)) results.Add(c);
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            ThrowIfDestroyed();
            var found = FindInChildren(m_transform, type, includeInactive);
            // On a placeholder where the search finds nothing, a blank component is made, unlike
            // Unity, which returns null.
            if (found == null && m_placeholder && (includeInactive || activeInHierarchy))
                found = Placeholders.MakeMissingComponent(this, type);
            return found;
        }

        static Component FindInChildren(Transform t, Type type, bool includeInactive)
        {
            var go = t.m_gameObject;
            if (!includeInactive && !go.activeInHierarchy) return null;
            var c = go.FindComponent(type);
            if (c != null) return c;
            for (int i = 0; i < t.m_children.Count; i++)
            {
                c = FindInChildren(t.m_children[i], type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            ThrowIfDestroyed();
            results.Clear();
            var all = new List<Component>();
            CollectInChildren(m_transform, typeof(T), includeInactive, all);
            foreach (var c in all) results.Add((T)(object)c);
        }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            ThrowIfDestroyed();
            var all = new List<Component>();
            CollectInChildren(m_transform, type, includeInactive, all);
            return all.ToArray();
        }

        static void CollectInChildren(Transform t, Type type, bool includeInactive, List<Component> into)
        {
            var go = t.m_gameObject;
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_components)
                if (type.IsInstanceOfType(c)) into.Add(c);
            for (int i = 0; i < t.m_children.Count; i++)
                CollectInChildren(t.m_children[i], type, includeInactive, into);
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            ThrowIfDestroyed();
            for (var t = m_transform; t != null; t = t.m_parent)
            {
                var go = t.m_gameObject;
                if (!includeInactive && !go.activeInHierarchy) continue;
                var c = go.FindComponent(type);
                if (c != null) return c;
            }
            // A placeholder again gets a made component where Unity would return null.
            if (m_placeholder && (includeInactive || activeInHierarchy))
                return Placeholders.MakeMissingComponent(this, type);
            return null;
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var c in GetComponentsInParent(typeof(T), includeInactive)) list.Add((T)(object)c);
            return list.ToArray();
        }

        public Component[] GetComponentsInParent(Type type) { return GetComponentsInParent(type, false); }

        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            ThrowIfDestroyed();
            var list = new List<Component>();
            for (var t = m_transform; t != null; t = t.m_parent)
            {
                var go = t.m_gameObject;
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go.m_components)
                    if (type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            ThrowIfDestroyed();
            bool received = Messages.SendToObject(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            ThrowIfDestroyed();
            bool received = Broadcast(m_transform, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!", this);
        }

        static bool Broadcast(Transform t, string methodName, object parameter)
        {
            bool received = Messages.SendToObject(t.m_gameObject, methodName, parameter);
            foreach (var child in t.m_children.ToArray())
                if (!child.m_destroyed) received |= Broadcast(child, methodName, parameter);
            return received;
        }

        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            ThrowIfDestroyed();
            bool received = false;
            for (var t = m_transform; t != null; t = t.m_parent)
                received |= Messages.SendToObject(t.m_gameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
        }

        // ---- finding ----

        /// <summary>Finds an active scene object by name, or by path when the name holds '/'.</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (var root in SceneRegistry.Roots())
                {
                    var found = FindByName(root.m_transform, name);
                    if (found != null) return found;
                }
                return null;
            }
            bool fromRoot = name.StartsWith("/", StringComparison.Ordinal);
            var parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            var rest = string.Join("/", parts, 1, parts.Length - 1);
            foreach (var root in SceneRegistry.Roots())
            {
                var found = fromRoot ? MatchPathAt(root.m_transform, parts[0], rest) : FindPathAnywhere(root.m_transform, parts[0], rest);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindByName(Transform t, string name)
        {
            var go = t.m_gameObject;
            if (!go.m_activeSelf) return null;
            if (go.m_name == name) return go;
            foreach (var child in t.m_children)
            {
                var found = FindByName(child, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject MatchPathAt(Transform t, string first, string rest)
        {
            var go = t.m_gameObject;
            if (!go.m_activeSelf || go.m_name != first) return null;
            var target = rest.Length == 0 ? t : t.FindPath(rest);
            if (target != null && target.m_gameObject.activeInHierarchy) return target.m_gameObject;
            return null;
        }

        static GameObject FindPathAnywhere(Transform t, string first, string rest)
        {
            if (!t.m_gameObject.m_activeSelf) return null;
            var found = MatchPathAt(t, first, rest);
            if (found != null) return found;
            foreach (var child in t.m_children)
            {
                found = FindPathAnywhere(child, first, rest);
                if (found != null) return found;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// A tag that no object uses gives null here, unlike Unity, which throws when the tag is
        /// not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in SceneRegistry.AllActiveObjects())
                if (go.m_tag == tag) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in SceneRegistry.AllActiveObjects())
                if (go.m_tag == tag) list.Add(go);
            return list.ToArray();
        }

        /// <summary>Makes a GameObject named after the primitive. No mesh or collider is made here
        /// (rendering and physics stand-ins may add theirs through PrimitiveHook).</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            if (PrimitiveHook != null) PrimitiveHook(go, type);
            return go;
        }

        /// <summary>Extension point for the rendering/physics stand-ins.</summary>
        internal static Action<GameObject, PrimitiveType> PrimitiveHook = null;
    }
}
