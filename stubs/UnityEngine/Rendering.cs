// Stand-in for the Unity engine: rendering types (Texture, Texture2D, Font, Camera). They hold
// their state and draw nothing: a Texture2D keeps its size, format and pixels (LoadImage takes the
// size and format from a PNG or JPEG header; the pixels it would decode, and those ReadPixels would
// read from a screen where nothing is drawn, are left clear); a camera keeps its settings and runs
// its image effects each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_width;
        protected int m_height;

        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture
    {
        TextureFormat m_format = TextureFormat.RGBA32;
        int m_mipmapCount = 1;
        /// <summary>Row by row from the bottom; made when first written or read.</summary>
        Color[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_width = width;
            m_height = height;
            m_format = format;
            m_mipmapCount = mipmap ? MipCount(width, height) : 1;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

        static int MipCount(int width, int height)
        {
            int n = 1;
            for (int size = Math.Max(width, height); size > 1; size >>= 1) n++;
            return n;
        }

        public TextureFormat format { get { return m_format; } }
        public int mipmapCount { get { return m_mipmapCount; } }

        Color[] Pixels
        {
            get
            {
                int count = Math.Max(0, m_width) * Math.Max(0, m_height);
                if (m_pixels == null || m_pixels.Length != count) m_pixels = new Color[count];
                return m_pixels;
            }
        }

        int Index(int x, int y)
        {
            if (m_width <= 0 || m_height <= 0) return -1;
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Mathf.Clamp(x, 0, m_width - 1);
                y = Mathf.Clamp(y, 0, m_height - 1);
            }
            else
            {
                x = ((x % m_width) + m_width) % m_width;
                y = ((y % m_height) + m_height) % m_height;
            }
            return y * m_width + x;
        }

        public Color GetPixel(int x, int y)
        {
            int i = Index(x, y);
            return i < 0 ? new Color(0f, 0f, 0f, 0f) : Pixels[i];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
            Pixels[y * m_width + x] = color;
        }

        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            if (colors.Length != Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, m_pixels, colors.Length);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public Color32[] GetPixels32()
        {
            var src = Pixels;
            var result = new Color32[src.Length];
            for (int i = 0; i < src.Length; i++) result[i] = src[i];
            return result;
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            var dst = Pixels;
            if (colors.Length != dst.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < dst.Length; i++) dst[i] = colors[i];
        }

        /// <summary>Uploads the pixels to the graphics card: there is none, the pixels are already in place.</summary>
        public void Apply() { Apply(true, false); }
        public void Apply(bool updateMipmaps) { Apply(updateMipmaps, false); }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Resize(int width, int height)
        {
            m_width = width;
            m_height = height;
            m_pixels = null;
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            m_format = format;
            m_mipmapCount = hasMipMap ? MipCount(width, height) : 1;
            return Resize(width, height);
        }

        /// <summary>Reads a block of the active render target (the screen when none) into the
        /// texture at (destX, destY). Nothing is drawn, so the block is clear.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int w = Mathf.RoundToInt(source.width), h = Mathf.RoundToInt(source.height);
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                    SetPixel(destX + i, destY + j, new Color(0f, 0f, 0f, 0f));
        }

        /// <summary>Takes a PNG or JPEG: the texture gets its size (and RGBA32 or RGB24), as Unity
        /// does; false, and no change, for other data.</summary>
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w, h;
            TextureFormat fmt;
            if (!ImageHeader.TryRead(data, out w, out h, out fmt)) return false;
            m_width = w;
            m_height = h;
            m_format = fmt;
            m_mipmapCount = m_mipmapCount > 1 ? MipCount(w, h) : 1;
            m_pixels = null;
            return true;
        }

        internal override void OnCloned(Object original)
        {
            if (m_pixels != null) m_pixels = (Color[])m_pixels.Clone();
        }
    }

    /// <summary>The size in a PNG or JPEG header.</summary>
    internal static class ImageHeader
    {
        internal static bool TryRead(byte[] data, out int width, out int height, out TextureFormat format)
        {
            width = height = 0;
            format = TextureFormat.RGBA32;
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = BigEndian(data, 16);
                height = BigEndian(data, 20);
                format = TextureFormat.RGBA32;
                return width > 0 && height > 0;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                format = TextureFormat.RGB24;
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF) return false;
                    byte marker = data[i + 1];
                    if (marker == 0xFF) { i++; continue; }
                    int len = (data[i + 2] << 8) | data[i + 3];
                    bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (sof)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        return width > 0 && height > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        static int BigEndian(byte[] d, int at)
        {
            return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];
        }
    }

    public class Font : Object
    {
    }

    public class Camera : Behaviour
    {
        public bool orthographic = false;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        /// <summary>Layers the camera draws, one bit per layer.</summary>
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        /// <summary>Cameras draw in order of depth (higher on top).</summary>
        public float depth;
        public bool hdr;
        public bool useOcclusionCulling = true;
        public DepthTextureMode depthTextureMode = DepthTextureMode.None;
        /// <summary>Where the camera draws: a render texture, or the screen when null.</summary>
        public RenderTexture targetTexture;
        /// <summary>The part of the target drawn to, in viewport units (0..1).</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public bool allowHDR { get { return hdr; } set { hdr = value; } }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight); }
            set
            {
                float w = TargetWidth, h = TargetHeight;
                rect = new Rect(w > 0 ? value.x / w : 0f, h > 0 ? value.y / h : 0f, w > 0 ? value.width / w : 0f, h > 0 ? value.height / h : 0f);
            }
        }

        int TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        int TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>The enabled cameras on active objects, in drawing order (depth).</summary>
        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled) list.Add(c);
                list.Sort((a, b) => a.depth.CompareTo(b.depth));
                return list.ToArray();
            }
        }

        public static int allCamerasCount { get { return allCameras.Length; } }

        /// <summary>Draws the camera's view now: nothing is drawn here.</summary>
        public void Render() { }

        /// <summary>
        /// The frame's drawing: nothing is drawn, but each enabled camera runs its image effects (the
        /// OnRenderImage of its enabled scripts) in order, each from the last one's output, the last
        /// into the camera's target.
        /// </summary>
        internal static void RenderAll()
        {
            var cameras = new List<Camera>();
            var scripts = Lifecycle.s_frameComponents;
            for (int i = 0; i < scripts.Count; i++)
            {
                var script = scripts[i] as MonoBehaviour;
                if (script == null || script.m_destroyed || script.Table.OnRenderImage == null || !script.isActiveAndEnabled) continue;
                Camera camera = script.GetComponent<Camera>();
                if (camera != null && camera.enabled && !cameras.Contains(camera)) cameras.Add(camera);
            }
            cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
            foreach (Camera camera in cameras)
            {
                var effects = new List<MonoBehaviour>();
                foreach (MonoBehaviour script in camera.GetComponents<MonoBehaviour>())
                    if (script.isActiveAndEnabled && script.Table.OnRenderImage != null) effects.Add(script);
                if (effects.Count == 0) continue;
                RenderTexture source = RenderTexture.GetTemporary(camera.pixelWidth, camera.pixelHeight, 24);
                for (int i = 0; i < effects.Count; i++)
                {
                    RenderTexture dest = i == effects.Count - 1 ? camera.targetTexture : RenderTexture.GetTemporary(camera.pixelWidth, camera.pixelHeight, 0);
                    Messages.Call(effects[i].Table.OnRenderImage, effects[i], new object[] { source, dest });
                    RenderTexture.ReleaseTemporary(source);
                    source = dest;
                }
            }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        float HalfHeightAt(float depth)
        {
            return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        /// <summary>
        /// Screen position (pixels, origin bottom-left) of a world point; z is its depth in front
        /// of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float hh = HalfHeightAt(local.z);
            float hw = hh * aspect;
            float vx = hw != 0f ? local.x / hw : 0f;
            float vy = hh != 0f ? local.y / hh : 0f;
            return new Vector3((vx + 1f) * 0.5f * pixelWidth, (vy + 1f) * 0.5f * pixelHeight, local.z);
        }

        /// <summary>The world point at a screen position (pixels) and a depth (z) in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float vx = pixelWidth > 0 ? position.x / pixelWidth * 2f - 1f : 0f;
            float vy = pixelHeight > 0 ? position.y / pixelHeight * 2f - 1f : 0f;
            float hh = HalfHeightAt(position.z);
            Vector3 local = new Vector3(vx * hh * aspect, vy * hh, position.z);
            return t.position + t.rotation * local;
        }

        /// <summary>
        /// The ray from the camera through a screen point (pixels, origin bottom-left), starting on
        /// the near plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 start = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(start, transform.forward);
            return new Ray(start, start - transform.position);
        }
    }
}
