// Stand-in for the Unity engine: plain assets (TextAsset, ScriptableObject) and StaticBatchingUtility.
using System;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_bytes;
        string m_text;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            m_text = text ?? "";
            m_bytes = Encoding.UTF8.GetBytes(m_text);
        }

        internal TextAsset(string name, byte[] bytes)
        {
            m_name = name;
            m_bytes = bytes ?? Array.Empty<byte>();
        }

        public string text
        {
            get
            {
                if (m_text == null)
                {
                    int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                    m_text = Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
                }
                return m_text;
            }
        }

        public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }

        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        bool m_enabledMessageSent;

        public static ScriptableObject CreateInstance(string className)
        {
            var t = FindType(className);
            if (t == null)
            {
                Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
                return null;
            }
            return CreateInstance(t);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.RunCreateMessages();
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        static Type FindType(string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch { continue; }
                foreach (var t in types)
                    if ((t.Name == className || t.FullName == className) && typeof(ScriptableObject).IsAssignableFrom(t)) return t;
            }
            return null;
        }

        internal void RunCreateMessages()
        {
            Messages.Call(Messages.FindParameterless(GetType(), "Awake"), this);
            m_enabledMessageSent = true;
            Messages.Call(Messages.FindParameterless(GetType(), "OnEnable"), this);
        }

        internal void RunDestroyMessages()
        {
            if (m_enabledMessageSent)
            {
                m_enabledMessageSent = false;
                Messages.Call(Messages.FindParameterless(GetType(), "OnDisable"), this);
            }
            Messages.Call(Messages.FindParameterless(GetType(), "OnDestroy"), this);
        }
    }

    public sealed class StaticBatchingUtility
    {
        /// <summary>Nothing is drawn here; the mesh renderers under the root are marked batched, as in Unity.</summary>
        public static void Combine(GameObject staticBatchRoot)
        {
            foreach (var filter in staticBatchRoot.GetComponentsInChildren<MeshFilter>())
            {
                var renderer = filter.GetComponent<MeshRenderer>();
                if (renderer != null && filter.sharedMesh != null) renderer.isPartOfStaticBatch = true;
            }
        }

        /// <summary>
        /// The body is empty in this stub, so no renderer under gos is marked isPartOfStaticBatch.
        /// Unity, by contrast, combines the meshes of the given objects into a static batch under
        /// staticBatchRoot, as the one-argument overload above imitates.
        /// </summary>
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }
}
