/*
 * Makes a Lua-scripted mission wait on asset loading. Assets requested between BeginPreLoad and
 * EndPreLoad are recorded by ResourceManager, and their names form a pending list that
 * AssetDownloadComplete events drain. EndPreLoad shows the mission loading screen. Do stores an
 * action, and once the list is empty Update closes that screen and runs the action. The remaining
 * public methods forward to Lua functions through CallLua.
 */
using UnityEngine;
using System.Collections.Generic;
using SLua;

[CustomLuaClassAttribute]
public class Mission : MonoBehaviour {
	public LuaComponet lua;

	bool	wantPlay;
	bool	isPlaying;
	System.Action playAction;
	List<string>		pendingAssets = new List<string>();

	public void AssetLoadCompleted(string name)
	{	
		if (pendingAssets.Contains (name))
			pendingAssets.Remove (name);
	}

	public bool WantPlay {
		get { return wantPlay; }
	}

	public bool IsPlaying {
		get { return isPlaying; }
	}

	public void BeginPreLoad() {
		pendingAssets.Clear();
		Singleton<ResourceManager>.instance.BeginRecord ();
	}

	/// <summary>
	/// Must follow BeginPreLoad. The loading screen shown here closes only when a queued action
	/// runs or when the mission is destroyed.
	/// </summary>
	public void EndPreLoad() {
		Singleton<ResourceManager>.instance.EndRecord ();
		List<string> list = Singleton<ResourceManager>.instance.GetRecords (false);
		pendingAssets.AddRange (list);
		SingletonBehaviour<UIManager>.instance.ShowLoading (LoadingType.MissionLoad);
	}

	/// <summary>
	/// Calling Do again before the wait ends replaces the queued action, so only the last action
	/// runs.
	/// </summary>
	public void Do(System.Action act) {
		wantPlay = true;
		isPlaying = false;
		playAction = act;
	}

	void Awake() {
		Singleton<ResourceManager>.instance.AssetDownloadComplete += AssetLoadCompleted;
	}

	void OnDestroy()
	{
		if (SingletonBehaviour<UIManager>.instance != null) {
			SingletonBehaviour<UIManager>.instance.CloseLoading(LoadingType.MissionLoad);
		}
		if (Singleton<ResourceManager>.instance != null) {
			Singleton<ResourceManager>.instance.AssetDownloadComplete -= AssetLoadCompleted;
		}
	}

	void Update()
	{
		if (wantPlay && !isPlaying) {
			// With no action queued the mission is still marked as playing, but the loading screen
			// stays open.
			if (pendingAssets.Count == 0) {
				if (playAction != null) {
					SingletonBehaviour<UIManager>.instance.CloseLoading(LoadingType.MissionLoad);
					sdolib.DebugerLog.Log ("Mission.Update: playAction");
					playAction ();
				}
				isPlaying = true;
				wantPlay = false;
			}
		}
	}

	public void Play() {
		CallLua ("Play");
	}

	public void Stop() {
		CallLua("Stop");
	}

	public void OnGameStateChanged(GameState oldState, GameState newState) {	
		CallLua ("OnGameStateChanged", oldState, newState);
	}

    public void OnAvatarMatchOK(int result)
    {
        CallLua("OnAvatarMatchOK", result);
    }

  public void Pass(bool bPass)
  {
  	CallLua("OnMissionPass",bPass);
  }

	public object CallLua(string name, params object[] args)
	{
		if (lua == null)
			return null;
		return lua.CallSelfLuaFunction (name, args);
	}
}
