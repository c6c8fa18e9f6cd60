// Stand-in for the Unity engine: renderers and meshes (Renderer, MeshRenderer, SkinnedMeshRenderer,
// MeshFilter, Mesh). Nothing is drawn: a renderer keeps its materials (material/materials give it
// copies of its own, as in Unity), its lightmap settings and its bounds; a mesh keeps its arrays.
// A renderer on a placeholder object (missing art) has one blank material, as the real one would.
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        Vector3[] m_normals = new Vector3[0];
        Vector2[] m_uv = new Vector2[0];
        Color[] m_colors = new Color[0];
        int[] m_triangles = new int[0];
        Bounds m_bounds;

        public Mesh() { }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set
            {
                m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_normals.Clone(); }
            set { m_normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_uv.Clone(); }
            set { m_uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }

        public Color[] colors
        {
            get { return (Color[])m_colors.Clone(); }
            set { m_colors = value != null ? (Color[])value.Clone() : new Color[0]; }
        }

        public int[] triangles
        {
            get { return (int[])m_triangles.Clone(); }
            set { m_triangles = value != null ? (int[])value.Clone() : new int[0]; }
        }

        public int vertexCount { get { return m_vertices.Length; } }

        public Bounds bounds
        {
            get { return m_bounds; }
            set { m_bounds = value; }
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                m_bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            var b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (var v in m_vertices) b.Encapsulate(v);
            m_bounds = b;
        }

        public void Clear()
        {
            m_vertices = new Vector3[0];
            m_normals = new Vector3[0];
            m_uv = new Vector2[0];
            m_colors = new Color[0];
            m_triangles = new int[0];
            m_bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        /// <summary>A copy has arrays of its own.</summary>
        internal override void OnCloned(Object original)
        {
            m_vertices = (Vector3[])m_vertices.Clone();
            m_normals = (Vector3[])m_normals.Clone();
            m_uv = (Vector2[])m_uv.Clone();
            m_colors = (Color[])m_colors.Clone();
            m_triangles = (int[])m_triangles.Clone();
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_mesh;
        /// <summary>The mesh `mesh` copied for this filter alone, once asked for.</summary>
        Mesh m_instance;

        public Mesh sharedMesh
        {
            get { return m_mesh; }
            set { m_mesh = value; m_instance = null; }
        }

        /// <summary>The filter's own copy of its mesh, made on first use (as in Unity).</summary>
        public Mesh mesh
        {
            get
            {
                if (m_mesh == null)
                {
                    m_mesh = m_instance = new Mesh();
                }
                else if (!ReferenceEquals(m_mesh, m_instance))
                {
                    var copy = Instantiate(m_mesh);
                    copy.name = m_mesh.name + " Instance";
                    m_mesh = m_instance = copy;
                }
                return m_mesh;
            }
            set { m_mesh = value; m_instance = value; }
        }

        internal override void OnCloned(Object original) { m_instance = null; }
    }

    public class Renderer : Component
    {
        bool m_rendererEnabled = true;
        Material[] m_materials = new Material[0];
        /// <summary>Which of m_materials are this renderer's own copies (made by material/materials).</summary>
        Material[] m_instances = new Material[0];

        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool castShadows = true;
        public bool receiveShadows = true;

        public bool enabled
        {
            get { return m_rendererEnabled; }
            set { m_rendererEnabled = value; }
        }

        /// <summary>Combined into a static batch (StaticBatchingUtility.Combine).</summary>
        public bool isPartOfStaticBatch { get; internal set; }

        /// <summary>The first shared material.</summary>
        public Material sharedMaterial
        {
            get
            {
                var all = Shared;
                return all.Length > 0 ? all[0] : null;
            }
            set
            {
                var all = (Material[])Shared.Clone();
                if (all.Length == 0) all = new Material[1];
                all[0] = value;
                SetShared(all);
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Shared.Clone(); }
            set { SetShared(value != null ? (Material[])value.Clone() : new Material[0]); }
        }

        /// <summary>The first material as this renderer's own copy: made on first use, then kept.</summary>
        public Material material
        {
            get
            {
                var all = Shared;
                if (all.Length == 0 || all[0] == null) return null;
                return Instance(0);
            }
            set { sharedMaterial = value; }
        }

        /// <summary>All materials as this renderer's own copies.</summary>
        public Material[] materials
        {
            get
            {
                var all = Shared;
                var result = new Material[all.Length];
                for (int i = 0; i < all.Length; i++) result[i] = all[i] != null ? Instance(i) : null;
                return result;
            }
            set { sharedMaterials = value; }
        }

        /// <summary>Visible to some camera: nothing is drawn, so enabled on an active object counts.</summary>
        public bool isVisible
        {
            get { return m_rendererEnabled && m_gameObject != null && m_gameObject.activeInHierarchy; }
        }

        /// <summary>World-space bounds of the mesh drawn (a point at the object without one).</summary>
        public Bounds bounds
        {
            get
            {
                Mesh mesh = LocalMesh();
                Bounds local = mesh != null ? mesh.bounds : LocalBoundsWithoutMesh();
                return TransformBounds(transform, local);
            }
        }

        internal virtual Mesh LocalMesh()
        {
            var filter = m_gameObject != null ? m_gameObject.GetComponent<MeshFilter>() : null;
            return filter != null ? filter.sharedMesh : null;
        }

        internal virtual Bounds LocalBoundsWithoutMesh() { return new Bounds(Vector3.zero, Vector3.zero); }

        internal static Bounds TransformBounds(Transform t, Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            var result = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                var corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                result.Encapsulate(t.TransformPoint(corner));
            }
            return result;
        }

        /// <summary>The shared materials; a placeholder's renderer stands with one blank material.</summary>
        Material[] Shared
        {
            get
            {
                if (m_materials.Length == 0 && m_gameObject != null && m_gameObject.m_placeholder)
                {
                    var blank = new Material(Shader.Find(Shader.DefaultName));
                    blank.name = m_gameObject.name;
                    m_materials = new[] { blank };
                    m_instances = new Material[1];
                }
                return m_materials;
            }
        }

        void SetShared(Material[] all)
        {
            var instances = new Material[all.Length];
            for (int i = 0; i < all.Length && i < m_instances.Length; i++)
                if (ReferenceEquals(all[i], m_instances[i])) instances[i] = m_instances[i];
            m_materials = all;
            m_instances = instances;
        }

        Material Instance(int i)
        {
            if (m_instances.Length != m_materials.Length) Array.Resize(ref m_instances, m_materials.Length);
            var shared = m_materials[i];
            if (ReferenceEquals(shared, m_instances[i])) return shared;
            var copy = new Material(shared);
            copy.name = shared.name + " (Instance)";
            m_materials[i] = copy;
            m_instances[i] = copy;
            return copy;
        }

        /// <summary>A copy shares the original's materials and makes copies of its own when asked.</summary>
        internal override void OnCloned(Object original)
        {
            m_instances = new Material[m_materials.Length];
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public bool updateWhenOffscreen;
        public Bounds localBounds;

        internal override Mesh LocalMesh() { return sharedMesh; }

        internal override Bounds LocalBoundsWithoutMesh() { return localBounds; }
    }
}
