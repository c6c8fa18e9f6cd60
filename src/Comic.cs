/*
 * Times a comic: after totalTime seconds it reports its name through EndingAction, and reports it
 * again through DestroyAction when the object is destroyed.
 */
using UnityEngine;

//漫画基础脚本
//提供结束事件
public class Comic : MonoBehaviour
{
	private string nameComic;
	public System.Action<string> EndingAction;
	public System.Action<string> DestroyAction;
	public float totalTime = 1;

	public string Name {
		get { return nameComic; }
		set { nameComic = value; }
	}

	void Awake()
	{
		// A zero or negative totalTime skips both the timed destruction and End, so only
		// DestroyAction can fire.
		if (totalTime > 0) {
			DelayDestroy dd = gameObject.AddComponent<DelayDestroy> ();
			dd.DelayTime = totalTime;
			Invoke ("End", totalTime);
		}
	}

	void End()
	{
		if (null!=EndingAction)
			EndingAction(nameComic);
	}

	void OnDestroy()
	{
		if (null!=DestroyAction)
			DestroyAction(nameComic);
	}
}
