/*
 * Runs a Lua-scripted story. Init hands the camera, scene and entity roots and the camera to Lua
 * and runs the script's Init. Unless told otherwise, it then waits on the assets Init requested
 * until AssetDownloadComplete events drain the list. Play only sets a request, and Update turns it
 * into the Lua Play once nothing is pending. FadeIn and FadeOut tween fadeObject's alpha and call
 * a callback when their wait ends.
 */
using UnityEngine;
using System.Collections;
using SLua;

[CustomLuaClassAttribute]
public class Story : MonoBehaviour {
	public GameObject cameraRoot;
	public GameObject sceneRoot;
	public GameObject entityRoot;

	public Camera theCamera;

	public GameObject fadeObject;
	public float fadeInTime = 3;
	public Color InColor =new Color(0,0,0,1);

	public float fadeOutTime = 3;
	public Color OutColor = new Color(0,0,0,0);

	LuaComponet	lua;

	bool		wantPlay;
	bool		isPlaying;

	System.Collections.Generic.List<string>		pendingAssets = new System.Collections.Generic.List<string>();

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
				CallLua("Play");
				isPlaying = true;
				wantPlay = false;
			}
		}
	}

	void OnDestroy()
	{
		Singleton<ResourceManager>.instance.AssetDownloadComplete -= AssetLoadCompleted;
	}

	public void Init(bool bNeedRecord = true)
	{
		lua = gameObject.GetComponent<LuaComponet>();
		if (lua == null)
			return;
		lua.SetProperty ("cameraRoot", cameraRoot);
		lua.SetProperty ("sceneRoot", sceneRoot);
		lua.SetProperty ("entityRoot", entityRoot);	
		lua.SetProperty ("camera", theCamera);
		pendingAssets.Clear ();
		// With bNeedRecord false nothing is recorded, so the pending list stays empty and Play
		// starts on the next Update.
		if (bNeedRecord) {
			Singleton<ResourceManager>.instance.BeginRecord ();
			lua.CallSelfLuaFunction ("Init");
			Singleton<ResourceManager>.instance.EndRecord ();
			System.Collections.Generic.List<string> list = Singleton<ResourceManager>.instance.GetRecords (false);
			pendingAssets.AddRange (list);
		} else
			lua.CallSelfLuaFunction ("Init");
	}

	public void Play()
	{
		wantPlay = true;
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

	public void FadeIn(System.Action ending) {
		StartCoroutine (WaitForFadeIn (ending));
	}

	/// <summary>
	/// The fade starts from InColor, opaque black by default, and tweens alpha to 0. The object is
	/// hidden after the wait and before the callback.
	/// </summary>
	protected IEnumerator WaitForFadeIn(System.Action ending) {
		if (fadeObject != null) {
			ShowFadeObject();
			Renderer renderer = fadeObject.GetComponent<Renderer>();
			if(renderer != null && renderer.material != null) {
				renderer.material.SetColor("_Color", InColor);
			}
			TweenAlpha.Begin(fadeObject, fadeInTime, 0);
		}

		// The wait uses fadeInTime even when fadeObject is null, so the callback is delayed either
		// way.
		yield return new WaitForSeconds(fadeInTime);
		HideFadeObject ();
		if (ending != null)
			ending ();
	}

	public void FadeOut(System.Action ending) {
		StartCoroutine (WaitForFadeOut (ending));
	}

	/// <summary>
	/// Mirrors the fade in, tweening from OutColor toward alpha 1, but leaves fadeObject shown
	/// after the wait.
	/// </summary>
	protected IEnumerator WaitForFadeOut(System.Action ending) {
		if (fadeObject != null) {
			ShowFadeObject();
			Renderer renderer = fadeObject.GetComponent<Renderer>();
			if(renderer != null && renderer.material != null) {
				renderer.material.SetColor("_Color", OutColor);
			}
			TweenAlpha.Begin(fadeObject, fadeOutTime, 1);
		}
		yield return new WaitForSeconds(fadeOutTime);
		if (ending != null)
			ending ();
	}

	public void ShowFadeObject()
	{
		Utility.Show(fadeObject, true);
	}

	public void HideFadeObject()
	{
		Utility.Hide(fadeObject);
	}

	public void Show()
	{
		CallLua ("Show");
	}

	public void Hide()
	{
		CallLua ("Hide");
	}

	#region Lua
	public object CallLua(string name, params object[] args)
	{
		if (lua == null)
			return null;
		return lua.CallSelfLuaFunction (name, args);
	}
	#endregion
}
