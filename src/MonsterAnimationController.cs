/*
 * Plays monster animations by name on four layers using AnimationManager's other-asset clips, and
 * keeps animating even when off screen. A request for an unloaded clip is queued by name and its
 * load requested. When OtherAssetLoaded reports that name, the queued play runs unconditionally
 * and the entry is dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterAnimationController : BaseAnimationController
{
	class PendingAnimationInfo
	{
		public string sAnimationName;
		public bool bCrossFade;
		public int layer;
		public float fOffset;
		public PlayMode playMode;
		public float fadeInTime = 0.1f;
	}

	Dictionary<string, PendingAnimationInfo> PendingAnimations = new Dictionary<string, PendingAnimationInfo>();
	private void AnimationLoadCompleted(string name)
	{
		if (!PendingAnimations.ContainsKey(name))
		{
			return;
		}

		PendingAnimationInfo AnimInfo = PendingAnimations[name];

		// Replays even if other animations were played on the layer in the meantime, because no
		// per-layer record of the current animation is kept here.
		PlayAnimation(AnimInfo.sAnimationName, AnimInfo.layer, AnimInfo.bCrossFade, AnimInfo.fOffset, AnimInfo.playMode, AnimInfo.fadeInTime);
		
		PendingAnimations.Remove(name);
	}

	public void Init()
	{
		AddAnimationComponent();
		anim.cullingType = AnimationCullingType.AlwaysAnimate;

		SetLayerCount(4);
		observer.Add<string>(AnimationManager.instance.OtherAssetLoaded, AnimationLoadCompleted);
	}

	public void PlayAnimation(string name, int layer, bool bCrossFade, float offset = 0.0f, PlayMode playMode = PlayMode.StopSameLayer, float fadeInTime = 0.25f)
	{		
		AnimationClip clip = AnimationManager.instance.GetOtherAnimationClip(name);
		if(clip != null)
		{
			AnimationState state = GetAnimationState(name);
			if(state == null)
			{
				AddAnimationState(name, clip);
			}

			//兼容旧模型动作重置
			anim.enabled = false;
			anim.enabled = true;
				
			if(bCrossFade)
				PlayAnimation(name, layer, offset, fadeInTime, playMode);
			else
				PlayAnimationImmediately(name, layer, offset);
		}
		else
		{
			// Only the first request per name is stored; repeat requests while it is pending only
			// ask for the load again.
			if(!PendingAnimations.ContainsKey(name))
			{
				PendingAnimationInfo AnimInfo = new PendingAnimationInfo();
				AnimInfo.sAnimationName = name;
				AnimInfo.bCrossFade = bCrossFade;
				AnimInfo.layer = layer;
				AnimInfo.fOffset = offset;
				AnimInfo.fadeInTime = fadeInTime;
				AnimInfo.playMode = playMode;
				PendingAnimations.Add(name, AnimInfo);
			}
			
			LoadAnimationClip(name);
		}
	}

	public void LoadAnimationClip(string name)
	{
		AnimationManager.instance.LoadOtherAnimationClip(name);
	}
}
