// Stand-in for the Unity engine: the scene's lighting settings (RenderSettings, LightmapSettings,
// LightmapData, LightProbes). They keep what is set on them; nothing is lit.
namespace UnityEngine
{
    public enum LightmapsMode
    {
        NonDirectional = 0,
        CombinedDirectional = 1,
        SeparateDirectional = 2,
    }

    /// <summary>Baked light probes of a scene (an asset).</summary>
    public sealed class LightProbes : Object
    {
    }

    /// <summary>One baked lightmap: the far (or only) and near textures.</summary>
    public sealed class LightmapData
    {
        public Texture2D lightmapFar;
        public Texture2D lightmapNear;
    }

    public static class LightmapSettings
    {
        static LightmapData[] s_lightmaps = new LightmapData[0];

        /// <summary>The lightmaps renderers index (Renderer.lightmapIndex); null clears them.</summary>
        public static LightmapData[] lightmaps
        {
            get { return (LightmapData[])s_lightmaps.Clone(); }
            set { s_lightmaps = value != null ? (LightmapData[])value.Clone() : new LightmapData[0]; }
        }

        public static LightmapsMode lightmapsMode { get; set; } = LightmapsMode.NonDirectional;

        public static LightProbes lightProbes { get; set; }

        /// <summary>For the host's scene reset.</summary>
        internal static void Reset()
        {
            s_lightmaps = new LightmapData[0];
            lightmapsMode = LightmapsMode.NonDirectional;
            lightProbes = null;
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);

        /// <summary>For the host's scene reset.</summary>
        internal static void Reset()
        {
            ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        }
    }
}
