// Stand-in for the Unity engine: render textures, Graphics and the texture and camera setting
// enums. Nothing is drawn: a render texture keeps its size and settings (GetTemporary reuses the
// released ones of the same kind), and Blit copies nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        DXT5 = 12,
        RGBA4444 = 13,
        BGRA32 = 14,
        PVRTC_RGB2 = 30,
        PVRTC_RGBA2 = 31,
        PVRTC_RGB4 = 32,
        PVRTC_RGBA4 = 33,
        ETC_RGB4 = 34,
        ETC2_RGBA8 = 47,
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Shadowmap = 3,
        RGB565 = 4,
        ARGB4444 = 5,
        ARGB1555 = 6,
        Default = 7,
        DefaultHDR = 9,
        ARGBFloat = 11,
        RFloat = 14,
        RHalf = 15,
        R8 = 16,
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
        Linear = 1,
        sRGB = 2,
    }

    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4,
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> s_free = new List<RenderTexture>();
        static RenderTexture s_active;

        int m_depth;
        RenderTextureFormat m_format;
        bool m_created;
        bool m_temporary;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_width = width;
            m_height = height;
            m_depth = depth;
            m_format = format;
        }

        /// <summary>
        /// The readWrite argument is dropped here. Unity keeps it as the texture's color space (its
        /// sRGB setting).
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
            : this(width, height, depth, format) { }

        /// <summary>The render target reads go to (ReadPixels); null is the screen.</summary>
        public static RenderTexture active
        {
            get { return s_active; }
            set { s_active = value; }
        }

        public int depth
        {
            get { return m_depth; }
            set { m_depth = value; }
        }

        public RenderTextureFormat format
        {
            get { return m_format; }
            set { m_format = value; }
        }

        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }

        /// <summary>
        /// Here Create only sets a flag and always returns true. Unity allocates the texture on the
        /// graphics device and returns false when that fails.
        /// </summary>
        public bool Create()
        {
            m_created = true;
            return true;
        }

        public void Release() { m_created = false; }
        public bool IsCreated() { return m_created; }
        public void DiscardContents() { }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }

        /// <summary>
        /// A released texture is reused only when width, height, depth, format and antiAliasing
        /// match; readWrite is ignored. Released textures stay in the list until ResetAll, while
        /// Unity frees ones left unused for a few frames.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1)
        {
            for (int i = 0; i < s_free.Count; i++)
            {
                var rt = s_free[i];
                if (rt && rt.m_width == width && rt.m_height == height && rt.m_depth == depthBuffer && rt.m_format == format && rt.antiAliasing == antiAliasing)
                {
                    s_free.RemoveAt(i);
                    return rt;
                }
            }
            var made = new RenderTexture(width, height, depthBuffer, format) { antiAliasing = antiAliasing, m_temporary = true };
            made.m_name = "TempBuffer " + made.GetInstanceID() + " " + width + "x" + height;
            made.Create();
            return made;
        }

        /// <summary>Gives a temporary texture back for GetTemporary to hand out again.</summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null || !temp.m_temporary || s_free.Contains(temp)) return;
            if (ReferenceEquals(s_active, temp)) s_active = null;
            s_free.Add(temp);
        }

        /// <summary>For the host's scene reset: no active target, no temporaries kept.</summary>
        internal static void ResetAll()
        {
            s_active = null;
            s_free.Clear();
        }
    }

    /// <summary>Draws with the graphics card: nothing is drawn here, so nothing changes.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void Blit(Texture source, Material mat) { }
        public static void Blit(Texture source, Material mat, int pass) { }
        public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { }
    }
}
