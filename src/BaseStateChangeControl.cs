using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Brings the game into one GameState and out of it again. Enter collects what the state needs
/// (the panels in mNeedLoadUIAssets and what PreLoadAssets asks for), waits until the assets asked
/// for have loaded, then shows the state's objects; Quit takes them down. Each state's class
/// adds what it needs to the steps.
/// </summary>
public class BaseStateChangeControl
{
    protected GameState mState;

    /// <summary>
    /// The state the game comes from.
    /// </summary>
    protected GameState mLastState;

    /// <summary>
    /// The panels (UIPath paths) the state opens once it is shown.
    /// </summary>
    protected List<string> mNeedLoadUIAssets = new List<string>();

    public BaseStateChangeControl(GameState state, GameState lastState)
    {
        mState = state;
        mLastState = lastState;
    }

    /// <summary>
    /// Runs the steps into the state; ends when its objects are shown. The loading icon shows
    /// while the assets load.
    /// </summary>
    public IEnumerator Enter()
    {
        CollectNeedAssets();
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.LoadingIconPanel);
        ResourceManager resources = Singleton<ResourceManager>.instance;
        resources.BeginRecord();
        PreLoadAssets();
        resources.EndRecord();
        List<string> pending = resources.GetRecords(true);
        while (pending.Exists(name => !resources.IsLoaded(name)))
        {
            yield return null;
        }
        ShowGameObjects();
    }

    protected virtual void CollectNeedAssets()
    {
        mNeedLoadUIAssets.Clear();
    }

    /// <summary>
    /// Starts loading what the state needs; the base loads its panels' prefabs.
    /// </summary>
    protected virtual void PreLoadAssets()
    {
        foreach (string path in mNeedLoadUIAssets)
        {
            SingletonBehaviour<UIManager>.instance.PreLoadPanel(path);
        }
    }

    /// <summary>
    /// Shows the state once its assets have loaded; the base takes the loading icon away.
    /// </summary>
    protected virtual void ShowGameObjects()
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.LoadingIconPanel);
    }

    /// <summary>
    /// Leaves the state.
    /// </summary>
    public virtual void Quit()
    {
        ClearAsset();
    }

    /// <summary>
    /// Closes the state's panels and lets their assets go.
    /// </summary>
    protected void ClearAsset()
    {
        foreach (string path in mNeedLoadUIAssets)
        {
            SingletonBehaviour<UIManager>.instance.DestroyPanel(path);
            Singleton<ResourceManager>.instance.RemoveCache(path);
        }
        mNeedLoadUIAssets.Clear();
    }
}
