using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Opens the panels by their UIPath path under the UI root, keeps one of each, and closes them.
/// A panel's prefab comes through ResourceManager.
/// </summary>
public class UIManager : SingletonBehaviour<UIManager>
{
    // The size the UI is laid out at.
    public const int HighResolutionWidth = 1280;
    public const int HighResolutionHeight = 720;

    readonly Dictionary<string, GameObject> m_Panels = new Dictionary<string, GameObject>();
    readonly Dictionary<string, GameObject> m_Prefabs = new Dictionary<string, GameObject>();
    readonly Dictionary<string, KeyValuePair<Transform, bool>> m_Positions = new Dictionary<string, KeyValuePair<Transform, bool>>();
    readonly HashSet<LoadingType> m_Loadings = new HashSet<LoadingType>();
    GameObject m_Root;

    protected override void Awake()
    {
        base.Awake();
        m_Root = new GameObject("UI Root");
        m_Root.transform.parent = transform;
        GameObject camera = new GameObject("Camera");
        camera.transform.parent = m_Root.transform;
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
    }

    /// <summary>
    /// The paths of the open panels, in the order they opened.
    /// </summary>
    public IEnumerable<string> openPanels
    {
        get { return m_Panels.Keys; }
    }

    /// <summary>
    /// Opens the panel (or shows it again) and then calls back with it.
    /// </summary>
    public void AddPanelAsync(string path, Action<GameObject> callback = null)
    {
        Open(path, null, callback, false);
    }

    /// <summary>
    /// Opens the panel and hands data to its InitData(UIData&lt;T&gt;).
    /// </summary>
    public void AddPanelAsync<T>(string path, UIData<T> data, Action<GameObject> callback = null)
    {
        Open(path, data, callback, false);
    }

    /// <summary>
    /// Opens the panel and calls back once it has started.
    /// </summary>
    public void AddPanelStartAsync(string path, Action<GameObject> callback)
    {
        Open(path, null, callback, true);
    }

    public void AddPanelStartAsync<T>(string path, Action<T> callback) where T : Component
    {
        Open(path, null, go => callback(go.GetComponent<T>()), true);
    }

    /// <summary>
    /// Loads a panel's prefab ahead of its opening.
    /// </summary>
    public void PreLoadPanel(string path)
    {
        Prefab(path);
    }

    /// <summary>
    /// Opens a panel from its preloaded prefab.
    /// </summary>
    public void AddPrePanel(string path)
    {
        AddPanelAsync(path);
    }

    public GameObject GetPanel(string path)
    {
        GameObject panel;
        m_Panels.TryGetValue(path, out panel);
        return panel;
    }

    /// <summary>
    /// The component of an open panel, or null.
    /// </summary>
    public T GetPanelComp<T>(string path, bool blockMainPanel = true) where T : Component
    {
        GameObject panel = GetPanel(path);
        return panel == null ? null : panel.GetComponent<T>();
    }

    public bool IsPanelActive(string path)
    {
        GameObject panel = GetPanel(path);
        return panel != null && panel.activeSelf;
    }

    public void HideUI(string path)
    {
        GameObject panel = GetPanel(path);
        if (panel != null)
        {
            panel.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the panel: hides it when keepHidden, else destroys it, at the end of this frame or,
    /// when instant, now.
    /// </summary>
    public void DestroyPanel(string path, bool keepHidden = false, bool instant = false)
    {
        GameObject panel = GetPanel(path);
        if (panel == null)
        {
            return;
        }
        if (keepHidden)
        {
            panel.SetActive(false);
            return;
        }
        m_Panels.Remove(path);
        m_Positions.Remove(path);
        if (instant)
        {
            DestroyImmediate(panel);
        }
        else
        {
            Destroy(panel);
        }
    }

    public void DestroyAllPanel(bool instant)
    {
        foreach (string path in new List<string>(m_Panels.Keys))
        {
            DestroyPanel(path, false, instant);
        }
    }

    /// <summary>
    /// Places the panel at the anchor (its local position when local), now or when it opens.
    /// </summary>
    public void SetPanelPosition(string path, Transform anchor, bool local)
    {
        m_Positions[path] = new KeyValuePair<Transform, bool>(anchor, local);
        Place(path);
    }

    public void ShowLoading(LoadingType type)
    {
        m_Loadings.Add(type);
        AddPanelAsync(UIPath.GameLoadingPanel);
    }

    public void CloseLoading(LoadingType type)
    {
        m_Loadings.Remove(type);
        if (m_Loadings.Count == 0)
        {
            DestroyPanel(UIPath.GameLoadingPanel);
        }
    }

    /// <summary>
    /// A screen x in pixels for an x of the UI's layout.
    /// </summary>
    public static float GetAbsoluteX(float x)
    {
        return x * Screen.width / HighResolutionWidth;
    }

    public static float GetAbsoluteY(float y)
    {
        return y * Screen.height / HighResolutionHeight;
    }

    void Open(string path, object data, Action<GameObject> callback, bool afterStart)
    {
        GameObject panel = GetPanel(path);
        if (panel == null)
        {
            // The prefabs are on this machine, so the panel is there at once.
            panel = Create(path);
        }
        panel.SetActive(true);
        InitData(panel, data);
        if (callback == null)
        {
            return;
        }
        if (afterStart)
        {
            StartCoroutine(AfterStart(panel, callback));
        }
        else
        {
            callback(panel);
        }
    }

    IEnumerator AfterStart(GameObject panel, Action<GameObject> callback)
    {
        // Start runs before the next frame's Update.
        yield return null;
        if (panel != null)
        {
            callback(panel);
        }
    }

    GameObject Create(string path)
    {
        GameObject panel = NGUITools.AddChild(m_Root, Prefab(path));
        panel.name = m_Prefabs[path].name;
        m_Panels[path] = panel;
        BaseDialogPanel dialog = panel.GetComponent<BaseDialogPanel>();
        if (dialog != null)
        {
            dialog.panelPath = path;
        }
        Place(path);
        return panel;
    }

    GameObject Prefab(string path)
    {
        GameObject prefab;
        if (!m_Prefabs.TryGetValue(path, out prefab))
        {
            prefab = Singleton<ResourceManager>.instance.LoadForFile(path);
            m_Prefabs.Add(path, prefab);
        }
        return prefab;
    }

    void Place(string path)
    {
        GameObject panel = GetPanel(path);
        KeyValuePair<Transform, bool> position;
        if (panel == null || !m_Positions.TryGetValue(path, out position) || position.Key == null)
        {
            return;
        }
        if (position.Value)
        {
            panel.transform.localPosition = position.Key.localPosition;
        }
        else
        {
            panel.transform.position = position.Key.position;
        }
    }

    // Calls the panel's InitData that takes this data's type.
    static void InitData(GameObject panel, object data)
    {
        if (data == null)
        {
            return;
        }
        foreach (MonoBehaviour behaviour in panel.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = behaviour.GetType().GetMethod("InitData", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { data.GetType() }, null);
            if (method != null)
            {
                method.Invoke(behaviour, new object[] { data });
            }
        }
    }
}
