// Stand-in for the Unity engine: Resources. Text assets come from a Resources folder on disk;
// a prefab that does not exist comes back as a blank placeholder (see Placeholders.cs); other
// asset types are made blank when they can be (see CreateBlankAsset).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly string[] s_textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

        internal static string s_root;
        static readonly Dictionary<string, TextAsset> s_texts = new Dictionary<string, TextAsset>(StringComparer.Ordinal);
        static readonly Dictionary<(string, Type), Object> s_blankAssets = new Dictionary<(string, Type), Object>();

        /// <summary>Makers of blank assets by type, for asset types that cannot simply be constructed
        /// (the rendering and audio stand-ins register theirs through RegisterAssetFactories).</summary>
        internal static readonly Dictionary<Type, Func<string, Object>> s_assetFactories = new Dictionary<Type, Func<string, Object>>();

        static partial void RegisterAssetFactories(Dictionary<Type, Func<string, Object>> factories);

        static Resources()
        {
            RegisterAssetFactories(s_assetFactories);
        }

        internal static string Root
        {
            get { return s_root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim().Trim('/');
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) throw new ArgumentNullException("path");
            var type = systemTypeInstance ?? typeof(Object);
            path = Normalize(path);
            if (path.Length == 0) return null;

            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var text = LoadText(path);
                if (text != null) return text;
            }
            // A missing path of type Object or GameObject never gives null here, because it comes
            // back as a placeholder prefab; Unity's Resources.Load returns null when no asset is
            // found at the path.
            if (type == typeof(Object) || type == typeof(GameObject))
                return Placeholders.GetPrefab(path);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var prefab = Placeholders.GetPrefab(path);
                return prefab.GetOrMakeComponent(type);
            }
            if (type == typeof(TextAsset)) return null;
            // Any other type not found as text is made blank and kept per path and type, instead
            // of the null that Unity returns for a missing asset.
            return CreateBlankAsset(path, type);
        }

        /// <summary>A blank asset for a path: from a registered factory, else from a public parameterless
        /// constructor; null when neither exists. One per path and type.</summary>
        static Object CreateBlankAsset(string path, Type type)
        {
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
            var key = (path.ToLowerInvariant(), type);
            Object asset;
            if (s_blankAssets.TryGetValue(key, out asset) && asset) return asset;
            Func<string, Object> factory;
            if (s_assetFactories.TryGetValue(type, out factory))
                asset = factory(path);
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
                asset = ScriptableObject.CreateInstance(type);
            else if (type.GetConstructor(Type.EmptyTypes) != null)
                asset = (Object)Activator.CreateInstance(type);
            if (asset == null) return null;
            asset.m_name = Placeholders.LastSegment(path);
            s_blankAssets[key] = asset;
            return asset;
        }

        static TextAsset LoadText(string path)
        {
            var file = FindTextFile(path);
            if (file == null) return null;
            TextAsset asset;
            if (s_texts.TryGetValue(file, out asset) && asset) return asset;
            asset = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
            s_texts[file] = asset;
            return asset;
        }

        /// <summary>The text file for a resources path (extension added; letter case ignored when
        /// the exact name is missing).</summary>
        static string FindTextFile(string path)
        {
            var root = Root;
            foreach (var ext in s_textExtensions)
            {
                var candidate = Path.Combine(root, path + ext);
                if (File.Exists(candidate)) return candidate;
            }
            var dir = root;
            var parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = FindEntry(Directory.Exists(dir) ? Directory.GetDirectories(dir) : null, parts[i], "");
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir);
            foreach (var ext in s_textExtensions)
            {
                var found = FindEntry(files, parts[parts.Length - 1], ext);
                if (found != null) return found;
            }
            return null;
        }

        static string FindEntry(string[] entries, string name, string ext)
        {
            if (entries == null) return null;
            foreach (var e in entries)
                if (string.Equals(Path.GetFileName(e), name + ext, StringComparison.OrdinalIgnoreCase)) return e;
            return null;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        /// <summary>Done at once; a coroutine yielding it goes on next frame.</summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            return new ResourceRequest(Load(path, type));
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var all = LoadAll(path, typeof(T));
            var result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        /// <summary>What exists: the text assets in the folder (and below), or the file itself.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            var result = new List<Object>();
            // Only text assets are ever returned, so a type that a TextAsset cannot be assigned to
            // always gives an empty array; Unity returns the assets of that type found at the
            // path.
            if (!type.IsAssignableFrom(typeof(TextAsset))) return result.ToArray();
            path = Normalize(path);
            var dir = path.Length == 0 ? Root : Path.Combine(Root, path);
            if (Directory.Exists(dir))
            {
                var files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (var file in files)
                {
                    if (Array.IndexOf(s_textExtensions, Path.GetExtension(file).ToLowerInvariant()) < 0) continue;
                    var rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                    var asset = LoadText(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length));
                    if (asset != null) result.Add(asset);
                }
            }
            else
            {
                var single = path.Length == 0 ? null : LoadText(path);
                if (single != null) result.Add(single);
            }
            return result.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (ReferenceEquals(assetToUnload, null)) return;
            foreach (var kv in new List<KeyValuePair<string, TextAsset>>(s_texts))
                if (ReferenceEquals(kv.Value, assetToUnload)) s_texts.Remove(kv.Key);
            foreach (var kv in new List<KeyValuePair<(string, Type), Object>>(s_blankAssets))
                if (ReferenceEquals(kv.Value, assetToUnload)) s_blankAssets.Remove(kv.Key);
        }

        /// <summary>
        /// Frees nothing and leaves both caches as they are; Unity unloads the assets that nothing
        /// references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        internal static void Reset()
        {
            s_texts.Clear();
            s_blankAssets.Clear();
            Placeholders.Reset();
        }
    }
}
