using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the models of avatar items (PathSetting.AvatarPath + item id) through ResourceManager, on
/// a later frame; a model the game lacks comes as a blank placeholder. A model loaded with store
/// is kept for later bodies; one loaded without is handed to those waiting for it and let go.
/// </summary>
public class AvatarLoader : SingletonMonoBehaviour<AvatarLoader>
{
    /// <summary>
    /// Item id of each path being loaded.
    /// </summary>
    private readonly Dictionary<string, uint> mPendingPaths = new Dictionary<string, uint>();
    /// <summary>
    /// Whether each item being loaded is to be kept.
    /// </summary>
    private readonly Dictionary<uint, bool> mPendingStore = new Dictionary<uint, bool>();
    private readonly Dictionary<uint, GameObject> mModels = new Dictionary<uint, GameObject>();
    private readonly Dictionary<uint, List<Action<uint, GameObject>>> mWaiting = new Dictionary<uint, List<Action<uint, GameObject>>>();

    protected override void Awake()
    {
        base.Awake();
        Singleton<ResourceManager>.instance.AssetDownloadComplete += AssetLoadCompleted;
    }

    void OnDestroy()
    {
        Singleton<ResourceManager>.instance.AssetDownloadComplete -= AssetLoadCompleted;
    }

    public static string GetModelPath(uint itemId)
    {
        return PathSetting.AvatarPath + itemId;
    }

    public bool IsLoading(uint itemId)
    {
        return mPendingStore.ContainsKey(itemId);
    }

    /// <summary>
    /// Starts loading the item's model unless it is loaded or loading; with store it is kept once
    /// loaded.
    /// </summary>
    public void AddPendingLoad(uint itemId, bool store = false)
    {
        if (mModels.ContainsKey(itemId))
        {
            return;
        }
        if (IsLoading(itemId))
        {
            if (store)
            {
                mPendingStore[itemId] = true;
            }
            return;
        }

        string path = GetModelPath(itemId);
        mPendingPaths[path] = itemId;
        mPendingStore[itemId] = store;
        Singleton<ResourceManager>.instance.LoadAsync(path, true);
    }

    /// <summary>
    /// Calls loaded with the item's model: at once when it is kept here, else once it has loaded.
    /// </summary>
    public void LoadAvatar(uint itemId, Action<uint, GameObject> loaded)
    {
        GameObject model;
        if (mModels.TryGetValue(itemId, out model) && model != null)
        {
            loaded(itemId, model);
            return;
        }

        List<Action<uint, GameObject>> waiting;
        if (!mWaiting.TryGetValue(itemId, out waiting))
        {
            waiting = new List<Action<uint, GameObject>>();
            mWaiting.Add(itemId, waiting);
        }
        waiting.Add(loaded);
        AddPendingLoad(itemId);
    }

    private void AssetLoadCompleted(string name)
    {
        uint itemId;
        if (!mPendingPaths.TryGetValue(name, out itemId))
        {
            return;
        }
        mPendingPaths.Remove(name);
        bool store = mPendingStore[itemId];
        mPendingStore.Remove(itemId);

        GameObject model = Singleton<ResourceManager>.instance.GetAsset(name) as GameObject;
        Singleton<ResourceManager>.instance.RemoveAsset(name, true);
        if (model != null && store)
        {
            mModels[itemId] = model;
        }

        List<Action<uint, GameObject>> waiting;
        if (mWaiting.TryGetValue(itemId, out waiting))
        {
            mWaiting.Remove(itemId);
            foreach (Action<uint, GameObject> loaded in waiting)
            {
                loaded(itemId, model);
            }
        }
    }
}
