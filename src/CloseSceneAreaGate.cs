/*
 * Lets a gate move an actor into or out of its CloseSceneArea, choosing the direction by whether
 * the area already holds the actor. Enabled gates register in a static table by Id so they can be
 * found through Get. When the enter or exit effect id exists in EffectReader, the move waits in a
 * coroutine until that effect ends; otherwise it happens at once. The move sets the actor's
 * position and local rotation from a path point and then tells the area.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CloseSceneAreaGate : MonoBehaviour {
	/// <summary>
	/// 场景信息
	/// </summary>
	public CloseSceneArea area;
	/// <summary>
	/// 出入口的id
	/// </summary>
	public int Id;
	/// <summary>
	/// 门
	/// </summary>
	public Transform Dummy;
	/// <summary>
	/// 进入场景的路径点
	/// </summary>
	public Transform enterPath;
	/// <summary>
	/// 退出场景的路径点
	/// </summary>
	public Transform exitPath;
	/// <summary>
	/// 进入场景的特效id
	/// </summary>
	public int enterEffect = -1;
	/// <summary>
	/// 退出场景的特效id
	/// </summary>
	public int exitEffect = -1;
	/// <summary>
	/// 播放的特效表
	/// </summary>
	public Dictionary<Transform, int> effectMaps = new Dictionary<Transform, int>();
	/// <summary>
	/// 无效的id
	/// </summary>
	public static int Invalid_ID = -1;

	/// <summary>
	/// Only enabled gates are listed here: OnEnable adds a gate and OnDisable removes it by Id, so
	/// Get returns null for unknown ids.
	/// </summary>
	private static Dictionary<int, CloseSceneAreaGate> AllGates = new Dictionary<int, CloseSceneAreaGate>();
	/// <summary>
	/// 通过出入口ID找到对应的场景信息
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static CloseSceneAreaGate Get(int id)
	{
		if(AllGates.ContainsKey(id))
		{
			return AllGates[id];
		}
		return null;
	}

	void OnEnable()
	{
		Util.TryAddValue(AllGates, Id, this);
	}

	void OnDisable()
	{
		AllGates.Remove(Id);
	}
	/// <summary>
	/// 某人是否正在播放此出入口的出入口特效
	/// </summary>
	/// <returns><c>true</c>, if playing was ised, <c>false</c> otherwise.</returns>
	/// <param name="trans">Trans.</param>
	public bool IsPlaying(Transform trans)
	{
		return effectMaps.ContainsKey(trans);
	}
	/// <summary>
	/// 进入或者退出场景
	/// </summary>
	/// <param name="actor">Actor.</param>
	public void EnterOrExit(Transform actor)
	{
		if(area.IsIn(actor.transform))
		{
			Exit(actor);
		}
		else
		{
			Enter(actor);
		}
	}
	/// <summary>
	/// 进入场景
	/// </summary>
	/// <param name="actor">Actor.</param>
	public void Enter(Transform actor)
	{
		if(Singleton<EffectReader>.instance.HasItem(enterEffect) == false)
		{
			EnterArea(actor);
		}
		else
		{
			PlayEffect(actor, enterEffect, true);
		}
	}
	/// <summary>
	/// 退出场景
	/// </summary>
	/// <param name="actor">Actor.</param>
	public void Exit(Transform actor)
	{
		if(Singleton<EffectReader>.instance.HasItem(exitEffect) == false)
		{
			ExitArea(actor);
		}
		else
		{
			PlayEffect(actor, exitEffect, false);
		}
	}

	/// <summary>
	/// Any effect already running for the same actor is stopped before the new coroutine starts.
	/// </summary>
	void PlayEffect(Transform actor, int effectId, bool enter)
	{
		if(effectMaps.ContainsKey(actor.transform))
		{
			SingletonMonoBehaviour<EffectManager>.instance.StopEffect(effectMaps[actor.transform]);
		}
		StartCoroutine(PlayEffectCoroutine(actor, effectId, enter));
	}
	
	IEnumerator PlayEffectCoroutine(Transform actor, int effectId, bool enter)
	{
		int index = SingletonMonoBehaviour<EffectManager>.instance.PlayEffect(effectId, actor.gameObject, Dummy.gameObject);
		Util.TryAddValue(effectMaps, actor.transform, index);

		// Checked once per frame. effectMaps holds the actor's entry only while its effect plays,
		// which is what IsPlaying reports.
		while(SingletonMonoBehaviour<EffectManager>.instance.EffectIsPlaying(index))
		{
			yield return null;
		}

		effectMaps.Remove(actor.transform);

		if(enter)
		{
			EnterArea(actor);
		}
		else
		{
			ExitArea(actor);
		}
	}

	/// <summary>
	/// Entering places the actor at exitPath, and ExitArea places it at enterPath, before the area
	/// is told.
	/// </summary>
	private void EnterArea(Transform actor)
	{
		if(actor == null)
		{
			return;
		}
		actor.transform.position = exitPath.position;
		actor.transform.localRotation = exitPath.localRotation;
		area.Enter(actor.transform);
	}

	private void ExitArea(Transform actor)
	{
		actor.transform.position = enterPath.position;
		actor.transform.localRotation = enterPath.localRotation;
		area.Exit(actor.transform);
	}
}
