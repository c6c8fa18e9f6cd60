/*
 * Caches icon textures by name and loads them in three ways: synchronously from local bytes, in a
 * coroutine over a URL or a local file, or through ResourceManager's asynchronous loader, whose
 * completion event is hooked in Awake. m_PendingLoadList marks names being loaded, with a flag
 * that says whether the result should stay cached. m_AssetCaches holds finished textures. Every
 * path adds to the cache without replacing an existing entry, and a failed coroutine load leaves a
 * blank 8 by 8 texture in its place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 加载icon类,贴图另外加载
/// </summary>
public class TextureLoader : SingletonMonoBehaviour<TextureLoader>
{
    /// <summary>
    /// Listeners are called with the asset name after each AddAsset, whether or not a texture was
    /// found.
    /// </summary>
    public List<Action<string>> AssetLoaded = new List<Action<string>>();
    /// <summary>
    /// Maps a name to its store flag: true keeps the texture cached after listeners run, false
    /// removes it after them.
    /// </summary>
    private Dictionary<string, bool> m_PendingLoadList = new Dictionary<string, bool>();
    private Dictionary<string, Texture> m_AssetCaches = new Dictionary<string, Texture>();

    public void AssetLoadCompleted(string name)
    {
        // Completion events for names that were not requested through AddPendingLoad are ignored.
        if (IsPendingLoad(name))
        {
            // NeedStore is read before the pending entry is removed, because it looks the flag up
            // in that list.
            AddAsset(name, NeedStore(name));
            RemovePendingLoad(name);
        }
    }

    public void AddAsset(string name, bool store)
    {
        Texture texture = Singleton<ResourceManager>.instance.GetAsset(name) as Texture;
        if (texture != null)
        {
            AddAssetToCache(name, texture);
        }
        Singleton<ResourceManager>.instance.RemoveAsset(name, true);

        WeakAction.Execute<string>(AssetLoaded, name);
        if (!store)
        {
            // With store false, the texture sits in the cache only while listeners run, so they
            // can read it from there; it is removed afterward.
            RemoveAssetForCache(name);
        }
    }

    public void Clear()
    {
        ClearPendingLoad();
        ClearAssetCaches();
    }

    public Texture2D LoadIconImmediate(string name)
    {
        try
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // A cached entry that is not a Texture2D casts to null and gets reloaded. The new
            // texture is then not cached, because AddAssetToCache keeps the existing entry.
            Texture2D texture = GetAssetFromCache(name) as Texture2D;
            if (texture != null)
            {
                return texture;
            }

            byte[] bytes = ReadBytes(name);
            // LoadImage replaces the size and format given here with those of the image read.
            texture = new Texture2D(100, 100, TextureFormat.DXT1, false);
            texture.LoadImage(bytes);
            AddAssetToCache(name, texture);
            return texture;
        }
        catch (Exception e)
        {
            // On failure the exception is logged and the method falls through to the placeholder,
            // which is not cached, so each later call tries again.
            sdolib.DebugerLog.LogError(name + " :" + e.Message);
        }

        // An icon not on this machine is missing art: a blank placeholder stands in for it.
        return new Texture2D(8, 8);
    }

    /// <summary>
    /// Ends at once when the name is already cached. If another call is loading the name, it waits
    /// frame by frame until that pending entry clears and then ends without loading. Callers read
    /// the result from the cache afterward.
    /// </summary>
    public IEnumerator WaitForLoadIcon(string name, bool bConvert = true, bool immediate = false)
    {
        if (GetAssetFromCache(name) != null)
        {
            yield break;
        }

        if (IsPendingLoad(name))
        {
            while (IsPendingLoad(name))
            {
                yield return null;
            }
            yield break;
        }

        Texture2D t2d = null;
        // Marked pending before any yield, so concurrent calls for the same name wait instead of
        // starting a second load.
        Util.TryAddValue(m_PendingLoadList, name, true);

        string url = string.Empty;
        if (bConvert)
        {
            if (!immediate)
            {
                url = PathSetting.ConvertToAssetBundleName(PathSetting.IconPath + name);
                url = PathSetting.ConvertToFtpPath(url);
            }
        }
        else
        {
            if (name.StartsWith("https://"))
            {
                url = name;
            }
            else
            {
                url = "file://" + name;
            }

            immediate = false;
        }

        if (immediate)
        {
            try
            {
                byte[] bytes = ReadBytes(name);
                t2d = new Texture2D(100, 100, TextureFormat.DXT1, false);
                t2d.LoadImage(bytes);
                AddAssetToCache(name, t2d);
            }
            catch (Exception e)
            {
                sdolib.DebugerLog.LogError(url + " :" + e.Message);
            }
        }
        else
        {
            WWW www = new WWW(url);
            sdolib.DebugerLog.Log("startLoading:" + url);
            yield return www;

            // Only a null error counts as success, and the texture is cached under the name, not
            // the URL.
            if (www.error == null)
            {
                t2d = www.texture;
                AddAssetToCache(name, t2d);
            }
            else
            {
                sdolib.DebugerLog.LogError(url + " :" + www.error);
            }
        }
        // t2d stays null when ReadBytes throws or WWW reports an error.
        if (t2d == null)
        {
            // An icon not on this machine is missing art: a blank placeholder stands in for it.
            AddAssetToCache(name, new Texture2D(8, 8));
        }

        // Removing the pending mark releases any other calls waiting on this name.
        RemovePendingLoad(name);
    }

    private byte[] ReadBytes(string name)
    {
        // The version file entry decides the source: type 0 is read through AndroidAgent under the
        // platform folder, and other types from Util.DataPath. With no entry, the FTP-form path is
        // read as a file after its first seven characters are dropped.
        string url = PathSetting.ConvertToAssetBundleName(PathSetting.IconPath + name);
        VersionFileData info = SingletonMonoBehaviour<PreLoadManager>.instance.GetVersionFileData(url);
        if (info != null)
        {
            if (info.fileLocalType == 0)
            {
                url = Util.PlatformName + "/" + url;
                return AndroidAgent.LoadAB(url);
            }
            else
            {
                url = Util.DataPath + url;
                return File.ReadAllBytes(url);
            }
        }
        else
        {
            url = PathSetting.ConvertToFtpPath(url);
            url = url.Remove(0, 7);
            return File.ReadAllBytes(url);
        }
    }

    /// <summary>
    /// Starts an asynchronous ResourceManager load unless the name is already pending or cached;
    /// completion comes back through AssetLoadCompleted.
    /// </summary>
    public void AddPendingLoad(string name, bool store)
    {
        if (!IsPendingLoad(name))
        {
            if (GetAssetFromCache(name) != null)
            {
                return;
            }

            Util.TryAddValue(m_PendingLoadList, name, store);
            Singleton<ResourceManager>.instance.LoadAsync(name, true);
        }
    }

    public bool IsPendingLoad(string name)
    {
        return m_PendingLoadList.ContainsKey(name);
    }

    public bool NeedStore(string name)
    {
        if (m_PendingLoadList.ContainsKey(name))
        {
            return m_PendingLoadList[name];
        }

        return false;
    }

    public void RemovePendingLoad(string name)
    {
        m_PendingLoadList.Remove(name);
    }

    public void ClearPendingLoad()
    {
        m_PendingLoadList.Clear();
    }

    /// <summary>
    /// The first texture added under a name is kept; later adds for that name are ignored until it
    /// is removed.
    /// </summary>
    public void AddAssetToCache(string name, Texture texture)
    {
        if (!m_AssetCaches.ContainsKey(name))
        {
            m_AssetCaches.Add(name, texture);
        }
    }

    public bool HasCache(string name)
    {
        return m_AssetCaches.ContainsKey(name);
    }

    public Texture GetAssetFromCache(string name)
    {
        if (m_AssetCaches.ContainsKey(name))
            return m_AssetCaches[name];
        else
            return null;
    }

    public void RemoveAssetForCache(string name)
    {
        if (m_AssetCaches.ContainsKey(name))
        {
            m_AssetCaches.Remove(name);
        }
    }

    public void ClearAssetCaches()
    {
        m_AssetCaches.Clear();
    }

    protected override void Awake()
    {
        base.Awake();
        // Hooks ResourceManager's completion event so that loads started by AddPendingLoad reach
        // AssetLoadCompleted.
        Singleton<ResourceManager>.instance.AssetDownloadComplete += AssetLoadCompleted;
    }
}
