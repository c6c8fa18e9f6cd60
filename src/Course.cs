/*
 * Drives a Lua-scripted course. Init runs the script's Init while ResourceManager records the
 * assets requested, and those names become a pending list that AssetDownloadComplete events drain.
 * Play only sets a request flag. Update then starts the Lua Play and closes the mission loading
 * screen once the list is empty, so Init must come before Play for the wait to cover anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class Course : MonoBehaviour
{
	LuaComponet lua;
	bool wantPlay;
	bool isPlaying;
	List<string>		pendingAssets = new List<string>();

	public void AssetLoadCompleted(string name)
	{	
		if (pendingAssets.Contains (name))
			pendingAssets.Remove (name);
	}

	void Awake() {
		Singleton<ResourceManager>.instance.AssetDownloadComplete += AssetLoadCompleted;
	}

	void Update()
	{
		if (wantPlay && !isPlaying) {
			if (pendingAssets.Count == 0) {
				SingletonBehaviour<UIManager>.instance.CloseLoading(LoadingType.MissionLoad);
				CallLua("Play");
				isPlaying = true;
				wantPlay = false;
			}
		}
	}

	void OnDestroy()
	{
		if (SingletonBehaviour<UIManager>.instance != null)
			SingletonBehaviour<UIManager>.instance.CloseLoading(LoadingType.MissionLoad);
		Singleton<ResourceManager>.instance.AssetDownloadComplete -= AssetLoadCompleted;
	}

	#region Methods

	public void Init()
	{
		lua = gameObject.GetComponent<LuaComponet>();
		if(lua == null) {
			return;
		}
		pendingAssets.Clear();
		// Recording around the Lua Init call captures the assets requested while Init runs, and
		// GetRecords(false) turns them into the names to wait on.
		Singleton<ResourceManager>.instance.BeginRecord ();
		lua.CallSelfLuaFunction ("Init");
		Singleton<ResourceManager>.instance.EndRecord ();
		List<string> list = Singleton<ResourceManager>.instance.GetRecords (false);
		pendingAssets.AddRange (list);
		SingletonBehaviour<UIManager>.instance.ShowLoading (LoadingType.MissionLoad);
	}

	public void Play()
	{
		wantPlay = true;
		// A restart stops the running Lua course first, and Update calls the Lua Play again once
		// no assets are pending.
		if (isPlaying)
			CallLua("Stop");
		isPlaying = false;
	}

	public void Stop()
	{
		wantPlay = false;
		CallLua("Stop");
		isPlaying = false;
	}

	#endregion

	#region Lua methods
	object CallLua(string name, params object[] args)
	{
		if (lua == null)
			return null;
		return lua.CallSelfLuaFunction (name, args);
	}
	#endregion
}
