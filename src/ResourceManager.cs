using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's assets by their path ("assets/customassets/..." or the path under Resources),
/// at once or on a later frame, keeps what was loaded until it is removed, and records the names
/// asked for between BeginRecord and EndRecord.
/// </summary>
public class ResourceManager : Singleton<ResourceManager>
{
    readonly Dictionary<string, UnityEngine.Object> m_Assets = new Dictionary<string, UnityEngine.Object>();
    readonly List<string> m_Records = new List<string>();
    bool m_Recording;

    /// <summary>
    /// Called with the name of each asset LoadAsync has loaded.
    /// </summary>
    public event Action<string> AssetDownloadComplete;

    public GameObject LoadForFile(string path, string name = null)
    {
        return Resources.Load<GameObject>(ResourcesPath(path));
    }

    /// <summary>
    /// Loads the asset on a later frame, keeps it, and then calls AssetDownloadComplete.
    /// </summary>
    public void LoadAsync(string name, bool keep)
    {
        if (m_Recording && !m_Records.Contains(name))
        {
            m_Records.Add(name);
        }
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(LoadLater(name));
    }

    /// <summary>
    /// Loads a bundle that is put together by hand, as LoadAsync does.
    /// </summary>
    public void LoadAsyncManualAssemble(string url)
    {
        LoadAsync(url, true);
    }

    public UnityEngine.Object GetAsset(string name)
    {
        UnityEngine.Object asset;
        m_Assets.TryGetValue(name, out asset);
        return asset;
    }

    public bool IsLoaded(string name)
    {
        return m_Assets.ContainsKey(name);
    }

    public void RemoveAsset(string name, bool unload)
    {
        m_Assets.Remove(name);
    }

    public void RemoveCache(string name)
    {
        m_Assets.Remove(name);
    }

    public void DestroyAsset(string name)
    {
        UnityEngine.Object asset = GetAsset(name);
        m_Assets.Remove(name);
        if (asset != null)
        {
            UnityEngine.Object.DestroyImmediate(asset, true);
        }
    }

    public void BeginRecord()
    {
        m_Records.Clear();
        m_Recording = true;
    }

    public void EndRecord()
    {
        m_Recording = false;
    }

    /// <summary>
    /// The names asked for while recording; with clear they are forgotten.
    /// </summary>
    public List<string> GetRecords(bool clear)
    {
        List<string> records = new List<string>(m_Records);
        if (clear)
        {
            m_Records.Clear();
        }
        return records;
    }

    IEnumerator LoadLater(string name)
    {
        yield return null;
        // The clips of the animation and dance folders load as clips.
        bool clip = name.StartsWith(PathSetting.AnimationPath, StringComparison.OrdinalIgnoreCase) || name.StartsWith(PathSetting.DancePath, StringComparison.OrdinalIgnoreCase);
        m_Assets[name] = clip ? Resources.Load<AnimationClip>(ResourcesPath(name)) : Resources.Load(ResourcesPath(name));
        if (AssetDownloadComplete != null)
        {
            AssetDownloadComplete(name);
        }
    }

    static string ResourcesPath(string path)
    {
        return path.StartsWith(PathSetting.AssetsRoot, StringComparison.OrdinalIgnoreCase) ? path.Substring(PathSetting.AssetsRoot.Length) : path;
    }
}
