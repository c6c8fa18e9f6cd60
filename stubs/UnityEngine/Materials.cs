// Stand-in for the Unity engine: Shader and Material. A shader is known by name only (Find gives
// the one of that name; every shader is taken to declare the main colour _Color and texture
// _MainTex); a material keeps the colours, floats, vectors and textures set on it, and copies
// them when copied.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_byName = new Dictionary<string, Shader>(StringComparer.Ordinal);
        static readonly Dictionary<string, int> s_propertyIds = new Dictionary<string, int>(StringComparer.Ordinal);
        internal const string DefaultName = "Standard";

        internal Shader(string name)
        {
            m_name = name ?? "";
        }

        /// <summary>The shader of that name: the build would hold it, so one is made on first use.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader shader;
            if (s_byName.TryGetValue(name, out shader) && shader) return shader;
            // Unity's Find returns null for a shader name that is not in the build, but here any
            // non-empty name not seen before makes and keeps a new shader.
            shader = new Shader(name);
            s_byName[name] = shader;
            return shader;
        }

        /// <summary>Nothing is drawn, so every shader runs here.</summary>
        public bool isSupported { get { return true; } }

        /// <summary>The render queue the shader's tags ask for (Geometry unless its name says transparent or overlay).</summary>
        public int renderQueue
        {
            get
            {
                var n = m_name.ToLowerInvariant();
                if (n.Contains("overlay")) return 4000;
                if (n.Contains("transparent") || n.Contains("particle") || n.Contains("additive")) return 3000;
                return 2000;
            }
        }

        /// <summary>A number for a property name, the same for the same name.</summary>
        public static int PropertyToID(string name)
        {
            if (name == null) name = "";
            int id;
            if (!s_propertyIds.TryGetValue(name, out id))
            {
                id = s_propertyIds.Count + 1;
                s_propertyIds[name] = id;
            }
            return id;
        }

        internal static string IDToProperty(int id)
        {
            foreach (var kv in s_propertyIds)
                if (kv.Value == id) return kv.Key;
            return null;
        }

        internal static bool Declares(string propertyName)
        {
            return propertyName == "_Color" || propertyName == "_MainTex";
        }
    }

    public class Material : Object
    {
        Shader m_shader;
        int m_renderQueue = -1;
        Dictionary<string, Color> m_colors = new Dictionary<string, Color>(StringComparer.Ordinal);
        Dictionary<string, float> m_floats = new Dictionary<string, float>(StringComparer.Ordinal);
        Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>(StringComparer.Ordinal);
        Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>(StringComparer.Ordinal);
        Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>(StringComparer.Ordinal);
        Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>(StringComparer.Ordinal);
        HashSet<string> m_keywords = new HashSet<string>(StringComparer.Ordinal);

        public Material(Shader shader)
        {
            m_shader = shader;
            m_name = "";
        }

        /// <summary>A copy of another material: its shader and every property set on it.</summary>
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException("source");
            m_shader = source.m_shader;
            m_name = source.m_name;
            CopyFrom(source);
        }

        public Shader shader
        {
            get { return m_shader; }
            set { m_shader = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        /// <summary>The queue set on the material, else the shader's.</summary>
        public int renderQueue
        {
            get { return m_renderQueue >= 0 ? m_renderQueue : (m_shader != null ? m_shader.renderQueue : 2000); }
            set { m_renderQueue = value; }
        }

        /// <summary>
        /// Unlike Unity, which gives the number of passes the shader defines, every material here
        /// reports exactly one pass, whatever its shader.
        /// </summary>
        public int passCount { get { return 1; } }

        public string[] shaderKeywords
        {
            get { return new List<string>(m_keywords).ToArray(); }
            set
            {
                m_keywords.Clear();
                if (value != null)
                    foreach (var k in value) m_keywords.Add(k);
            }
        }

        public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_keywords.Contains(keyword); }

        /// <summary>Whether the material has the property: set on it, or one every shader declares here.</summary>
        public bool HasProperty(string propertyName)
        {
            if (propertyName == null) return false;
            // In Unity, HasProperty depends only on the properties the shader declares, and
            // setting a value on the material does not add one. Here every shader counts as
            // declaring _Color and _MainTex, and any name set as a colour, float, vector or
            // texture also counts.
            return Shader.Declares(propertyName) || m_colors.ContainsKey(propertyName) || m_floats.ContainsKey(propertyName)
                || m_vectors.ContainsKey(propertyName) || m_textures.ContainsKey(propertyName);
        }

        public bool HasProperty(int nameID) { return HasProperty(Shader.IDToProperty(nameID)); }

        // ---- colours ----

        public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
        public void SetColor(int nameID, Color color) { SetColor(Name(nameID), color); }

        /// <summary>The colour set, else the shader's default (white for _Color, clear otherwise).</summary>
        public Color GetColor(string propertyName)
        {
            Color c;
            if (m_colors.TryGetValue(propertyName, out c)) return c;
            Vector4 v;
            if (m_vectors.TryGetValue(propertyName, out v)) return new Color(v.x, v.y, v.z, v.w);
            return propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
        }

        public Color GetColor(int nameID) { return GetColor(Name(nameID)); }

        // ---- numbers and vectors ----

        public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Name(nameID), value); }

        public float GetFloat(string propertyName)
        {
            float f;
            return m_floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public float GetFloat(int nameID) { return GetFloat(Name(nameID)); }

        public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }

        public void SetVector(string propertyName, Vector4 vector) { m_vectors[propertyName] = vector; }
        public void SetVector(int nameID, Vector4 vector) { SetVector(Name(nameID), vector); }

        public Vector4 GetVector(string propertyName)
        {
            Vector4 v;
            if (m_vectors.TryGetValue(propertyName, out v)) return v;
            Color c = GetColor(propertyName);
            return new Vector4(c.r, c.g, c.b, c.a);
        }

        public Vector4 GetVector(int nameID) { return GetVector(Name(nameID)); }

        // ---- textures ----

        public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
        public void SetTexture(int nameID, Texture texture) { SetTexture(Name(nameID), texture); }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public Texture GetTexture(int nameID) { return GetTexture(Name(nameID)); }

        public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return m_offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
        }

        public void SetTextureScale(string propertyName, Vector2 scale) { m_scales[propertyName] = scale; }

        public Vector2 GetTextureScale(string propertyName)
        {
            Vector2 v;
            return m_scales.TryGetValue(propertyName, out v) ? v : Vector2.one;
        }

        /// <summary>Takes over every property of another material (the shader stays).</summary>
        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) throw new ArgumentNullException("mat");
            CopyFrom(mat);
        }

        /// <summary>Selects a pass for drawing: there is nothing to draw with.</summary>
        public bool SetPass(int pass) { return pass >= 0 && pass < passCount; }

        static string Name(int nameID) { return Shader.IDToProperty(nameID) ?? ("#" + nameID); }

        void CopyFrom(Material source)
        {
            m_colors = new Dictionary<string, Color>(source.m_colors, StringComparer.Ordinal);
            m_floats = new Dictionary<string, float>(source.m_floats, StringComparer.Ordinal);
            m_vectors = new Dictionary<string, Vector4>(source.m_vectors, StringComparer.Ordinal);
            m_textures = new Dictionary<string, Texture>(source.m_textures, StringComparer.Ordinal);
            m_offsets = new Dictionary<string, Vector2>(source.m_offsets, StringComparer.Ordinal);
            m_scales = new Dictionary<string, Vector2>(source.m_scales, StringComparer.Ordinal);
            m_keywords = new HashSet<string>(source.m_keywords, StringComparer.Ordinal);
            m_renderQueue = source.m_renderQueue;
        }

        /// <summary>Instantiate gives a material of its own properties, not sharing the original's.</summary>
        internal override void OnCloned(Object original)
        {
            CopyFrom((Material)original);
        }
    }
}
