using UnityEngine;

/// <summary>
/// A MonoBehaviour with one instance: the one in the scene, else one made on first use on a
/// GameObject of its own that lives across scenes.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
    static T s_Instance;

    public static T instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType<T>();
                if (s_Instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<T>();
                }
            }
            return s_Instance;
        }
    }

    public static bool hasInstance()
    {
        return s_Instance != null;
    }

    protected virtual void Awake()
    {
        if (s_Instance == null)
        {
            s_Instance = (T)this;
        }
    }
}
