using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 3D scenes behind the UI. A scene is the prefab "Scene/&lt;name&gt;" (a game scene's name is
/// its id), loaded in the background through ResourceManager: the load completes on a later frame.
/// Three scenes may be out at once: the game scene (a room's or a match's stage), the show-time
/// scene that takes the stage's place during show time, and the hidden scene of the match. Adding
/// a scene whose load is still running puts it out when the load completes, shown or hidden as
/// asked in the meantime.
/// </summary>
public class SdoSceneManager : SingletonMonoBehaviour<SdoSceneManager>
{
    const string ScenePathFormat = "Scene/{0}";
    const string ShowTimeSceneName = "ShowTime";
    const string HiddenSceneName = "Hidden";

    /// <summary>
    /// One scene slot: the scene asked for, its copy once out, and whether it is shown.
    /// </summary>
    class SceneSlot
    {
        public string path;
        public GameObject instance;
        public string instancePath;
        public bool added;
        public bool shown = true;
    }

    /// <summary>
    /// The ids of the game scenes put out so far, each once, in the order they first came out.
    /// </summary>
    public List<int> GameSceneList = new List<int>();

    readonly SceneSlot m_GameScene = new SceneSlot();
    readonly SceneSlot m_ShowTimeScene = new SceneSlot();
    readonly SceneSlot m_HiddenScene = new SceneSlot();
    int m_GameSceneId;

    /// <summary>
    /// Prefabs by path, null while their load runs.
    /// </summary>
    readonly Dictionary<string, GameObject> m_Prefabs = new Dictionary<string, GameObject>();
    readonly Dictionary<string, List<Action>> m_OnLoaded = new Dictionary<string, List<Action>>();
    bool m_Listening;

    /// <summary>
    /// Starts loading the game scene of that id; AddGameScene then puts it out.
    /// </summary>
    public void BGLoadGameScene(int sceneId)
    {
        m_GameSceneId = sceneId;
        m_GameScene.path = string.Format(ScenePathFormat, sceneId);
        Load(m_GameScene.path, null);
    }

    public void BGLoadShowTimeScene()
    {
        m_ShowTimeScene.path = string.Format(ScenePathFormat, ShowTimeSceneName);
        Load(m_ShowTimeScene.path, null);
    }

    public void BGLoadHiddenScene()
    {
        m_HiddenScene.path = string.Format(ScenePathFormat, HiddenSceneName);
        Load(m_HiddenScene.path, null);
    }

    /// <summary>
    /// Puts out the game scene last loaded by BGLoadGameScene, in place of the one out before.
    /// </summary>
    public void AddGameScene()
    {
        if (m_GameScene.path == null)
        {
            return;
        }
        int sceneId = m_GameSceneId;
        Add(m_GameScene, () =>
        {
            m_GameScene.instance.AddComponent<AstarPath>();
            if (!GameSceneList.Contains(sceneId))
            {
                GameSceneList.Add(sceneId);
            }
        });
    }

    public void AddShowTimeScene()
    {
        if (m_ShowTimeScene.path == null)
        {
            BGLoadShowTimeScene();
        }
        Add(m_ShowTimeScene, null);
    }

    public void AddHiddenScene()
    {
        if (m_HiddenScene.path == null)
        {
            BGLoadHiddenScene();
        }
        Add(m_HiddenScene, null);
    }

    /// <summary>
    /// Shows the game scene; exclusive also hides the show-time scene, so that the stage is what
    /// is seen.
    /// </summary>
    public void ShowGameScene(bool exclusive = false)
    {
        SetShown(m_GameScene, true);
        if (exclusive)
        {
            SetShown(m_ShowTimeScene, false);
        }
    }

    public void HideGameScene()
    {
        SetShown(m_GameScene, false);
    }

    public void HideShowTimeScene()
    {
        SetShown(m_ShowTimeScene, false);
    }

    /// <summary>
    /// Takes the game scene away (a load still running no longer puts it out).
    /// </summary>
    public void RemoveGameScene()
    {
        m_GameScene.added = false;
        DestroyInstance(m_GameScene);
    }

    /// <summary>
    /// The game scene that is out, or null.
    /// </summary>
    public GameObject GetGameScene()
    {
        return m_GameScene.instance;
    }

    /// <summary>
    /// The component of the game scene (on its root or below, hidden or not), or null while no
    /// game scene is out.
    /// </summary>
    public T GetGameSceneComponet<T>() where T : Component
    {
        GameObject scene = GetGameScene();
        if (scene == null)
        {
            return null;
        }
        return scene.GetComponentInChildren<T>(true);
    }

    void Add(SceneSlot slot, Action onAdded)
    {
        slot.added = true;
        if (slot.instance != null && slot.instancePath == slot.path)
        {
            return;
        }
        string path = slot.path;
        Load(path, () =>
        {
            // The slot may have been removed, or moved on to another scene, while this loaded.
            if (!slot.added || slot.path != path || (slot.instance != null && slot.instancePath == path))
            {
                return;
            }
            DestroyInstance(slot);
            GameObject prefab = m_Prefabs[path];
            if (prefab == null)
            {
                return;
            }
            slot.instance = (GameObject)Instantiate(prefab);
            slot.instance.name = prefab.name;
            slot.instancePath = path;
            slot.instance.SetActive(slot.shown);
            if (onAdded != null)
            {
                onAdded();
            }
        });
    }

    void SetShown(SceneSlot slot, bool shown)
    {
        slot.shown = shown;
        if (slot.instance != null)
        {
            slot.instance.SetActive(shown);
        }
    }

    void DestroyInstance(SceneSlot slot)
    {
        if (slot.instance != null)
        {
            Destroy(slot.instance);
        }
        slot.instance = null;
        slot.instancePath = null;
    }

    /// <summary>
    /// Loads the prefab once; onLoaded runs when it is there (on a later frame the first time,
    /// at once after that).
    /// </summary>
    void Load(string path, Action onLoaded)
    {
        GameObject prefab;
        if (m_Prefabs.TryGetValue(path, out prefab) && prefab != null)
        {
            if (onLoaded != null)
            {
                onLoaded();
            }
            return;
        }
        List<Action> waiting;
        if (!m_OnLoaded.TryGetValue(path, out waiting))
        {
            waiting = new List<Action>();
            m_OnLoaded[path] = waiting;
        }
        if (onLoaded != null)
        {
            waiting.Add(onLoaded);
        }
        if (m_Prefabs.ContainsKey(path))
        {
            return;
        }
        m_Prefabs[path] = null;
        if (!m_Listening)
        {
            Singleton<ResourceManager>.instance.AssetDownloadComplete += OnAssetLoaded;
            m_Listening = true;
        }
        Singleton<ResourceManager>.instance.LoadAsync(path, true);
    }

    void OnAssetLoaded(string path)
    {
        if (!m_Prefabs.ContainsKey(path) || m_Prefabs[path] != null)
        {
            return;
        }
        GameObject prefab = Singleton<ResourceManager>.instance.GetAsset(path) as GameObject;
        if (prefab == null)
        {
            // Nothing came: the next Load asks again.
            m_Prefabs.Remove(path);
            m_OnLoaded.Remove(path);
            return;
        }
        m_Prefabs[path] = prefab;
        List<Action> waiting;
        if (m_OnLoaded.TryGetValue(path, out waiting))
        {
            m_OnLoaded.Remove(path);
            foreach (Action action in waiting)
            {
                action();
            }
        }
    }

    void OnDestroy()
    {
        if (m_Listening && Singleton<ResourceManager>.hasInstance())
        {
            Singleton<ResourceManager>.instance.AssetDownloadComplete -= OnAssetLoaded;
        }
    }
}
