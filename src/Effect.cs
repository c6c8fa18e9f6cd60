/*
 * Wraps an effect's Lua script. Awake adds a LuaComponet loaded from luatext and runs scriptsText
 * plus paramText through the script's DoScript function. The setters push index, actor, target and
 * targets into Lua properties.
 */
using UnityEngine;

public class Effect : MonoBehaviour {
	public TextAsset luatext;
	public string scriptsText;
	public string paramText;
	LuaComponet	luaComp;
	public Object[] objs;
	bool	isAdded = false;

	void Awake() {
		luaComp = gameObject.AddComponent<LuaComponet>();
		luaComp.SetLuaString(luatext.text);
		DoScript (scriptsText+paramText);
	}

	void Start () {
	
	}

	public void SetIndex(int nIndex) {
		if (luaComp == null)
			return;
		luaComp.SetProperty ("index", nIndex);
	}

	public void SetUser(GameObject go) {
		if (luaComp == null)
			return;
		luaComp.SetProperty("actor", go);
	}

	public void SetTarget(GameObject go) {
		if (luaComp == null)
			return;
		luaComp.SetProperty ("target", go);
	}

	public void SetTargets(GameObject[] targets) {
		if (luaComp == null)
			return;
		luaComp.SetProperty ("targets", targets);
	}

	public void DoScript (string script) {
		if (luaComp == null)
			return;
		if (!string.IsNullOrEmpty (script))
			luaComp.CallSelfLuaFunction ("DoScript", script);
	}

	public void AddAssets() {
		if (isAdded)
			return;
		// isAdded is set before the null check, so a second call does nothing even when the first
		// found no Lua component.
		isAdded = true;
		if (luaComp == null)
			return;
		int i = 0;
		foreach (Object o in objs) {
			if(o == null) {
				sdolib.DebugerLog.LogError ("Effect AddAssets: o == null");
				// A null entry is still passed on under a name built from its position, such as
				// invalidName2 for the third entry.
				luaComp.CallSelfLuaFunction ("addAsset", "invalidName"+i, o);
			} else
				luaComp.CallSelfLuaFunction ("addAsset", o.name, o);
			i++;
		}
	}
}
