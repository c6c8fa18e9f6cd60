// Stand-in for the Unity engine: WWW and AssetBundle. There is no network here: WWW reads local
// files (file:// addresses, or plain paths; a plain path that is no file is looked up in
// Resources as text) and is done at once; a network address (http, https, ftp) ends with an
// error. No asset bundles exist, so assetBundle is null.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_url;
        byte[] m_bytes;
        string m_error;
        string m_text;
        Texture2D m_texture;

        public WWW(string url)
        {
            m_url = url ?? "";
            Load();
        }

        /// <summary>A bundle through the cache: no bundle exists here, so the result has none.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public string url { get { return m_url; } }

        public bool isDone { get { return true; } }

        public float progress { get { return 1f; } }

        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>Null when the read worked, else what went wrong.</summary>
        public string error { get { return m_error; } }

        public byte[] bytes { get { return m_bytes != null ? (byte[])m_bytes.Clone() : new byte[0]; } }

        public string text
        {
            get
            {
                if (m_bytes == null) return "";
                if (m_text == null)
                {
                    int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                    m_text = System.Text.Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
                }
                return m_text;
            }
        }

        /// <summary>The bytes as an image (PNG or JPEG); data that is not one gives an 8x8 texture, as
        /// Unity does; null after an error.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_error != null) return null;
                if (m_texture == null)
                {
                    m_texture = new Texture2D(8, 8, TextureFormat.RGB24, false);
                    m_texture.LoadImage(m_bytes);
                    m_texture.name = Path.GetFileNameWithoutExtension(m_url);
                }
                return m_texture;
            }
        }

        /// <summary>Loads the image into an existing texture (it takes the image's size).</summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (tex == null) throw new ArgumentNullException("tex");
            if (m_error == null) tex.LoadImage(m_bytes);
        }

        public AssetBundle assetBundle { get { return null; } }

        public void Dispose() { }

        void Load()
        {
            int scheme = m_url.IndexOf("://", StringComparison.Ordinal);
            if (scheme > 0)
            {
                string kind = m_url.Substring(0, scheme).ToLowerInvariant();
                string rest = m_url.Substring(scheme + 3);
                if (kind == "file")
                {
                    ReadFile(FilePath(rest));
                    return;
                }
                int slash = rest.IndexOf('/');
                string host = slash >= 0 ? rest.Substring(0, slash) : rest;
                m_error = kind == "http" || kind == "https" || kind == "ftp"
                    ? "Could not resolve host: " + host + " (no network here)"
                    : "<url> malformed";
                return;
            }
            if (File.Exists(m_url))
            {
                ReadFile(m_url);
                return;
            }
            var asset = Resources.Load(m_url, typeof(TextAsset)) as TextAsset;
            if (asset != null)
            {
                m_bytes = asset.m_bytes;
                return;
            }
            m_error = "Couldn't open file " + m_url;
        }

        /// <summary>The path in a file:// address (file:///C:/x on Windows, file:///x elsewhere).</summary>
        static string FilePath(string rest)
        {
            string path = Uri.UnescapeDataString(rest);
            if (path.StartsWith("localhost/", StringComparison.OrdinalIgnoreCase)) path = path.Substring(9);
            if (path.Length >= 3 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            return path;
        }

        void ReadFile(string path)
        {
            try
            {
                m_bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                m_error = "Couldn't open file " + path;
            }
        }
    }

    /// <summary>An asset bundle. None exist here (nothing makes one).</summary>
    public sealed class AssetBundle : Object
    {
        private AssetBundle() { }

        public Object mainAsset { get { return null; } }

        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
