// Stand-in for the Unity engine: the script lifecycle (Awake/OnEnable/OnDisable/OnDestroy), deferred
// destruction, the scene's root objects, and script messages found by name through reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The script messages of one MonoBehaviour type, looked up once.</summary>
    internal sealed class MessageTable
    {
        static readonly Dictionary<Type, MessageTable> s_tables = new Dictionary<Type, MessageTable>();

        public MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, FixedUpdate, OnDestroy,
            OnApplicationQuit, OnApplicationPause, OnRenderImage;

        internal static MessageTable For(Type type)
        {
            MessageTable table;
            if (s_tables.TryGetValue(type, out table)) return table;
            table = new MessageTable
            {
                Awake = Messages.FindParameterless(type, "Awake"),
                OnEnable = Messages.FindParameterless(type, "OnEnable"),
                OnDisable = Messages.FindParameterless(type, "OnDisable"),
                Start = Messages.FindParameterless(type, "Start"),
                Update = Messages.FindParameterless(type, "Update"),
                LateUpdate = Messages.FindParameterless(type, "LateUpdate"),
                FixedUpdate = Messages.FindParameterless(type, "FixedUpdate"),
                OnDestroy = Messages.FindParameterless(type, "OnDestroy"),
                OnApplicationQuit = Messages.FindParameterless(type, "OnApplicationQuit"),
                OnApplicationPause = Messages.FindMethod(type, "OnApplicationPause", false, null),
                OnRenderImage = type.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null),
            };
            s_tables[type] = table;
            return table;
        }
    }

    /// <summary>Methods called by name (messages, SendMessage, Invoke), public or private, searched
    /// from the most derived type upward.</summary>
    internal static class Messages
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> s_byName = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>The overloads of the nearest type (from the most derived upward) declaring the name.</summary>
        static MethodInfo[] Candidates(Type type, string name)
        {
            var key = (type, name);
            MethodInfo[] found;
            if (s_byName.TryGetValue(key, out found)) return found;
            found = Array.Empty<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                var list = new List<MethodInfo>();
                foreach (var m in t.GetMethods(Declared))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                if (list.Count > 0)
                {
                    found = list.ToArray();
                    break;
                }
            }
            s_byName[key] = found;
            return found;
        }

        internal static MethodInfo FindParameterless(Type type, string name)
        {
            foreach (var m in Candidates(type, name))
                if (m.GetParameters().Length == 0) return m;
            return null;
        }

        /// <summary>A method taking the value (when given) or nothing; optionally with a given return type.</summary>
        internal static MethodInfo FindMethod(Type type, string name, object value, Type returnType)
        {
            MethodInfo none = null, takesNull = null;
            foreach (var m in Candidates(type, name))
            {
                if (returnType != null && !returnType.IsAssignableFrom(m.ReturnType)) continue;
                var ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    if (none == null) none = m;
                    continue;
                }
                var pt = ps[0].ParameterType;
                if (value != null)
                {
                    if (pt.IsInstanceOfType(value)) return m;
                }
                else if (takesNull == null && (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null))
                {
                    takesNull = m;
                }
            }
            return none ?? takesNull;
        }

        internal static object Call(MethodInfo method, object target) { return Call(method, target, null); }

        /// <summary>Calls a script method; an exception is logged (Debug.LogException) and not thrown on.</summary>
        internal static object Call(MethodInfo method, object target, object[] args)
        {
            if (method == null) return null;
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target as Object);
                return null;
            }
        }

        /// <summary>SendMessage on one GameObject: every MonoBehaviour with the method (active objects only).</summary>
        internal static bool SendToObject(GameObject go, string methodName, object value)
        {
            if (go.m_destroyed || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (var c in go.m_components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed) continue;
                var m = FindMethod(mb.GetType(), methodName, value, null);
                if (m == null) continue;
                received = true;
                Call(m, mb, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            return received;
        }
    }

    /// <summary>The scene's root objects (objects of the running scene without a parent).</summary>
    internal static class SceneRegistry
    {
        static readonly List<Transform> s_roots = new List<Transform>();

        internal static void AddRoot(GameObject go)
        {
            if (!s_roots.Contains(go.m_transform)) s_roots.Add(go.m_transform);
        }

        internal static void RemoveRoot(GameObject go) { s_roots.Remove(go.m_transform); }

        internal static List<Transform> RootTransforms(GameObject go)
        {
            return go.m_inScene ? s_roots : null;
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (!s_roots.Remove(go.m_transform)) return;
            if (index < 0) index = 0;
            if (index > s_roots.Count) index = s_roots.Count;
            s_roots.Insert(index, go.m_transform);
        }

        internal static GameObject[] Roots()
        {
            var result = new GameObject[s_roots.Count];
            for (int i = 0; i < result.Length; i++) result[i] = s_roots[i].m_gameObject;
            return result;
        }

        internal static void SetInScene(GameObject go, bool inScene)
        {
            go.m_inScene = inScene;
            foreach (var child in go.m_transform.m_children) SetInScene(child.m_gameObject, inScene);
        }

        internal static IEnumerable<GameObject> AllActiveObjects()
        {
            foreach (var root in Roots())
                foreach (var go in Walk(root.m_transform, true))
                    yield return go;
        }

        static IEnumerable<GameObject> Walk(Transform t, bool activeOnly)
        {
            var go = t.m_gameObject;
            if (go.m_destroyed || (activeOnly && !go.m_activeSelf)) yield break;
            yield return go;
            foreach (var child in t.m_children.ToArray())
                foreach (var g in Walk(child, activeOnly))
                    yield return g;
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            if (type == null) yield break;
            bool wantObjects = type.IsAssignableFrom(typeof(GameObject));
            bool wantComponents = typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object);
            if (!wantObjects && !wantComponents) yield break;
            foreach (var go in AllActiveObjects())
            {
                if (wantObjects) yield return go;
                if (wantComponents)
                    foreach (var c in go.m_components.ToArray())
                        if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
            }
        }

        internal static void Clear() { s_roots.Clear(); }
    }

    /// <summary>Script types by simple class name, across the loaded assemblies.</summary>
    internal static class TypeIndex
    {
        static Dictionary<string, Type> s_components;
        static int s_assemblyCount;

        static void Build()
        {
            LoadReferencedAssemblies();
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (s_components != null && assemblies.Length == s_assemblyCount) return;
            s_assemblyCount = assemblies.Length;
            var map = new Dictionary<string, Type>();
            foreach (var asm in assemblies)
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                catch { continue; }
                foreach (var t in types)
                {
                    if (t == null || t.IsAbstract || t.IsGenericTypeDefinition || t.IsNested && !t.IsNestedPublic) continue;
                    if (!typeof(Component).IsAssignableFrom(t)) continue;
                    Type existing;
                    // The first type of a name wins, except that a script (outside this assembly) beats an engine type.
                    if (map.TryGetValue(t.Name, out existing) && !(existing.Assembly == typeof(Object).Assembly && t.Assembly != existing.Assembly))
                        continue;
                    map[t.Name] = t;
                }
            }
            s_components = map;
        }

        static bool s_loadedReferences;

        static void LoadReferencedAssemblies()
        {
            if (s_loadedReferences) return;
            s_loadedReferences = true;
            var entry = Assembly.GetEntryAssembly();
            if (entry == null) return;
            var seen = new HashSet<string>();
            var queue = new Queue<Assembly>();
            queue.Enqueue(entry);
            while (queue.Count > 0)
            {
                var asm = queue.Dequeue();
                foreach (var name in asm.GetReferencedAssemblies())
                {
                    if (!seen.Add(name.FullName)) continue;
                    if (name.Name.StartsWith("System", StringComparison.Ordinal) || name.Name.StartsWith("Microsoft", StringComparison.Ordinal) || name.Name == "netstandard" || name.Name == "mscorlib") continue;
                    try { queue.Enqueue(Assembly.Load(name)); } catch { }
                }
            }
        }

        internal static Type FindComponentType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Build();
            Type t;
            return s_components.TryGetValue(name, out t) ? t : null;
        }

        internal static Type FindMonoBehaviour(string name)
        {
            var t = FindComponentType(name);
            if (t == null && !string.IsNullOrEmpty(name))
            {
                // An asset's name may differ from its script's name in letter case alone.
                foreach (var pair in s_components)
                {
                    if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase)) { t = pair.Value; break; }
                }
            }
            return t != null && typeof(MonoBehaviour).IsAssignableFrom(t) ? t : null;
        }
    }

    /// <summary>Awake/OnEnable/OnDisable as objects become live or not, AddComponent, Destroy.</summary>
    internal static class Lifecycle
    {
        /// <summary>Components that take frame calls (MonoBehaviours and engine components that ask),
        /// registered when they first become live.</summary>
        internal static readonly List<Component> s_frameComponents = new List<Component>();

        sealed class PendingDestroy
        {
            public Object target;
            public double due;
        }

        static readonly List<PendingDestroy> s_pending = new List<PendingDestroy>();

        internal static bool IsConcreteComponent(Type type)
        {
            return type != null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
                && !type.ContainsGenericParameters && type != typeof(Transform) && !typeof(Transform).IsAssignableFrom(type);
        }

        /// <summary>AddComponent. fillLevel >= 0 fills a placeholder's blank fields before Awake.</summary>
        internal static Component AddComponent(GameObject go, Type type, int fillLevel)
        {
            if (type == null) throw new ArgumentNullException("componentType");
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Debug.LogError("Can't add component 'Transform' to " + go.m_name + " because such a component is already added to the game object!", go);
                return null;
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent asking for invalid type '" + type.FullName + "'", go);
                return null;
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.FindComponent(type) != null)
            {
                Debug.LogError("Can't add component '" + type.Name + "' to " + go.m_name + " because such a component is already added to the game object!", go);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var required in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (required != null && required != type && go.FindComponent(required) == null && IsConcreteComponent(required))
                        AddComponent(go, required, fillLevel);

            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e, go);
                return null;
            }
            Attach(go, c);
            if (fillLevel >= 0) Placeholders.FillFields(c, fillLevel);
            RefreshComponent(c);
            return c;
        }

        /// <summary>Puts a component on a GameObject without any lifecycle call.</summary>
        internal static void Attach(GameObject go, Component c)
        {
            c.m_gameObject = go;
            go.m_components.Add(c);
        }

        internal static void RefreshSubtree(GameObject go)
        {
            if (go.m_destroyed) return;
            var comps = go.m_components.Count == 1 ? null : go.m_components.ToArray();
            if (comps != null)
                foreach (var c in comps) RefreshComponent(c);
            var children = go.m_transform.m_children;
            if (children.Count == 0) return;
            foreach (var child in children.ToArray())
                if (ReferenceEquals(child.m_parent, go.m_transform)) RefreshSubtree(child.m_gameObject);
        }

        internal static void RefreshComponent(Component c)
        {
            if (c.m_destroyed) return;
            var go = c.m_gameObject;
            if (ReferenceEquals(go, null) || go.m_destroyed || c is Transform) return;
            bool live = go.IsLive;
            if (live && !c.m_awake)
            {
                c.m_awake = true;
                if (c.TakesFrameCalls) s_frameComponents.Add(c);
                c.RunAwake();
                if (c.m_destroyed) return;
                live = go.IsLive;
            }
            bool wanted = live && c.EnabledForLifecycle;
            if (wanted && !c.m_onEnableActive)
            {
                c.m_onEnableActive = true;
                c.RunOnEnable();
            }
            else if (!wanted && c.m_onEnableActive)
            {
                c.m_onEnableActive = false;
                c.RunOnDisable();
            }
            if (!go.IsLive) c.OnLeftLiveState();
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj.m_destroyPending && t <= 0f)
            {
                foreach (var p in s_pending)
                    if (ReferenceEquals(p.target, obj)) p.due = Math.Min(p.due, Time.s_time);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.", obj);
                return;
            }
            obj.m_destroyPending = true;
            s_pending.Add(new PendingDestroy { target = obj, due = Time.s_time + Math.Max(0f, t) });
        }

        /// <summary>End of frame: destroys what is due (including what OnDestroy asked for).</summary>
        internal static void RunPendingDestroys()
        {
            // Tick calls this only after LateUpdate, the cameras' image effects and the
            // end-of-frame coroutines. So an object Destroyed during Update still takes part in
            // that frame's image effects. Unity instead does the destruction before rendering.
            for (int guard = 0; guard < 100 && s_pending.Count > 0; guard++)
            {
                double now = Time.s_time;
                var due = s_pending.FindAll(p => p.due <= now);
                if (due.Count == 0) return;
                s_pending.RemoveAll(p => p.due <= now);
                foreach (var p in due) DestroyNow(p.target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform t) DestroyGameObjectOfTransformError(t);
            else if (obj is Component c) DestroyComponent(c);
            else
            {
                if (obj is ScriptableObject so) so.RunDestroyMessages();
                obj.m_destroyed = true;
                obj.m_destroyPending = false;
            }
        }

        static void DestroyGameObjectOfTransformError(Transform t)
        {
            Debug.LogError("Destroying the transform component is not allowed.", t);
        }

        static void CollectSubtree(Transform t, List<GameObject> into)
        {
            into.Add(t.m_gameObject);
            foreach (var child in t.m_children) CollectSubtree(child, into);
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            CollectSubtree(go.m_transform, all);
            foreach (var g in all) g.m_destroyPending = true;
            // OnDisable first (the objects leave the scene), then OnDestroy.
            foreach (var g in all)
                foreach (var c in g.m_components.ToArray())
                {
                    if (c.m_destroyed) continue;
                    if (c.m_onEnableActive)
                    {
                        c.m_onEnableActive = false;
                        c.RunOnDisable();
                    }
                    c.OnLeftLiveState();
                }
            foreach (var g in all)
                foreach (var c in g.m_components.ToArray())
                {
                    if (c.m_destroyed) continue;
                    if (c.m_awake) c.RunOnDestroy();
                    else if (c is MonoBehaviour mb) InvokeScheduler.Cancel(mb, null);
                }
            // As in Unity, every component stays usable until all the OnDestroy calls have run.
            foreach (var g in all)
                foreach (var c in g.m_components) c.m_destroyed = true;
            if (!go.m_destroyed) go.m_transform.DetachRaw();
            foreach (var g in all)
            {
                g.m_destroyed = true;
                g.m_destroyPending = false;
            }
        }

        static void DestroyComponent(Component c)
        {
            var go = c.m_gameObject;
            if (c.m_onEnableActive)
            {
                c.m_onEnableActive = false;
                c.RunOnDisable();
            }
            c.OnLeftLiveState();
            if (c.m_awake) c.RunOnDestroy();
            else if (c is MonoBehaviour mb) InvokeScheduler.Cancel(mb, null);
            c.m_destroyed = true;
            c.m_destroyPending = false;
            if (!ReferenceEquals(go, null)) go.m_components.Remove(c);
        }

        /// <summary>Forgets destroyed components in the frame list.</summary>
        internal static void Compact()
        {
            s_frameComponents.RemoveAll(c => c.m_destroyed);
        }

        internal static void Reset()
        {
            // OnDestroy may make new objects (a singleton getter, say): sweep until the scene is empty.
            for (int pass = 0; pass < 5; pass++)
            {
                var roots = SceneRegistry.Roots();
                if (roots.Length == 0) break;
                foreach (var root in roots)
                {
                    try { DestroyNow(root); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
            SceneRegistry.Clear();
            s_pending.Clear();
            s_frameComponents.Clear();
        }
    }
}
