/*
 * Plays monster face animations by name on three layers, using AnimationManager's other-asset
 * clips. Init must run first to size the per-layer arrays and subscribe to OtherAssetLoaded.
 * Unloaded clips are queued by name and played when their load is reported, provided the layer
 * still names that animation. A manual play holds for stayTime; Update then fades it linearly to
 * zero over fadeOutTime and stops it.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using sdolib;

public class MonsterFaceAnimationController : BaseAnimationController
{
	class PendingAnimationInfo
	{
		public string name = string.Empty;
		public bool bCrossFade;
		public float fOffset;
		public int layer;
		public bool manual = true;
		public float fadeInTime = 0.1f;
		public float fadeOutTime = 0.1f;
		public float stayTime = 0.2f;
		public PlayMode playMode;
	}

	class ManualAnimation
	{
		public string name;
		public float startTime;
		public bool enable;
		public float stayTime = 0.2f;
		public float fadeOutTime = 0.1f;
	}

	class FadeAnimation
	{
		public AnimationState state;
		public float startTime;
		public float fadeTime;
		public bool enable;
	}

	/// <summary>
	/// Last requested name per layer, empty for none; checked by AnimationLoadCompleted and
	/// IsPlaying.
	/// </summary>
	private string[] currentAnimation;
	private ManualAnimation[] manualAnimation;
	private FadeAnimation[] fadeAnimation;

	private void SetManualAnimation(string name, int layer, float stayTime, float fadeOutTime)
	{
		manualAnimation[layer].name = name;
		manualAnimation[layer].startTime = Time.time;
		manualAnimation[layer].stayTime = stayTime;
		manualAnimation[layer].fadeOutTime = fadeOutTime;
		manualAnimation[layer].enable = true;
	}

	private void StopManualAnimation(int layer)
	{
		manualAnimation[layer].enable = false;
	}

	void UpdateManualAnimation()
	{
		if (manualAnimation == null)
			return;
		
		for (int i = 0; i < layerCount; i++)
		{
			if (manualAnimation[i].enable)
			{
				// Example: a stayTime of 0.2 that started at 10.0 ends on the first frame after
				// 10.2, and a fade of fadeOutTime begins from that moment.
				if (Time.time - manualAnimation[i].startTime > manualAnimation[i].stayTime)
				{
					SetFadeAnimation(manualAnimation[i].name, i, manualAnimation[i].fadeOutTime);
					StopManualAnimation(i);
				}
			}
		}
	}

	private void SetFadeAnimation(string name, int layer, float fadeTime)
	{
		fadeAnimation[layer].state = GetAnimationState(name);
		// A name with no state in the Animation component leaves the fade off, so nothing is
		// stopped later.
		fadeAnimation[layer].enable = fadeAnimation[layer].state != null;
		fadeAnimation[layer].startTime = Time.time;
		fadeAnimation[layer].fadeTime = fadeTime;
	}

	private void StopFadeAnimation(int layer)
	{
		fadeAnimation[layer].enable = false;
	}

	void UpdateFadeOutAnimation()
	{
		if (fadeAnimation == null)
			return;
		
		for (int i = 0; i < layerCount; i++)
		{
			if (fadeAnimation[i].enable)
			{
				if (Time.time - fadeAnimation[i].startTime >= fadeAnimation[i].fadeTime)
				{
					anim.Stop(fadeAnimation[i].state.name);
					SetWeight(fadeAnimation[i].state, 0.0f);
					StopFadeAnimation(i);
				}
				else
				{						
					// Weight falls linearly from 1; with fadeTime 0.2 and 0.15 seconds gone, it is
					// 0.25.
					float weight = 1.0f - (Time.time - fadeAnimation[i].startTime) / fadeAnimation[i].fadeTime;
					SetWeight(fadeAnimation[i].state, weight);
				}
			}
		}
	}

	public void Init()
	{
		AddAnimationComponent();
		SetLayerCount(3);
		observer.Add<string>(AnimationManager.instance.OtherAssetLoaded, AnimationLoadCompleted);
	}

	protected override void SetLayerCount(int nCount)
	{
		base.SetLayerCount(nCount);

		currentAnimation = new string[nCount];
		manualAnimation = new ManualAnimation[nCount];
		fadeAnimation = new FadeAnimation[nCount];

		for(int i = 0; i < nCount; i++)
		{
			currentAnimation[i] = string.Empty;
			manualAnimation[i] = new ManualAnimation();			
			fadeAnimation[i] = new FadeAnimation();
 		}
	}

	Dictionary<string, PendingAnimationInfo> PendingAnimations = new Dictionary<string, PendingAnimationInfo>();
	private void AnimationLoadCompleted(string name)
	{
		if(PendingAnimations.ContainsKey(name))
		{
			PendingAnimationInfo AnimInfo = PendingAnimations[name];

			// If a different name has been played on the layer since the request, the queued play
			// is skipped; the entry is removed either way.
			if(currentAnimation[AnimInfo.layer] == name)
			{
				PlayAnimation(AnimInfo.name, 
				              AnimInfo.layer, 
				              AnimInfo.bCrossFade, 
				              AnimInfo.fOffset,
							  AnimInfo.playMode,
				              AnimInfo.fadeInTime,
				              AnimInfo.manual,
				              AnimInfo.fadeOutTime,
				              AnimInfo.stayTime);
			}

			PendingAnimations.Remove(name);
		}
	}

	public void PlayAnimation(string name,
	                          int layer,
	                          bool bCrossFade = true, 
	                          float offset = 0.0f,
	                          PlayMode playMode = PlayMode.StopSameLayer,
	                          float fadeInTime = 0.1f,
	                          bool manual = false,
	                          float fadeOutTime = 0.1f,
	                          float stayTime = 0.2f)
	{
		// Recorded first, so a late load for an earlier name on this layer is ignored.
		currentAnimation[layer] = name;

		AnimationClip clip = GetAnimationClipBy(name);
		if(clip != null)
		{
			AnimationState state = GetAnimationState(name);
			if(state == null)
			{
				AddAnimationState(name, clip);
			}

			// Clears any hold or fade on the layer so it cannot stop or fade the animation just
			// started.
			StopManualAnimation(layer);
			StopFadeAnimation(layer);
			if(bCrossFade)
				PlayAnimation(name, layer, offset, fadeInTime, playMode);
			else
				PlayAnimationImmediately(name, layer, offset);
			
			if(manual)
				SetManualAnimation(name, layer, stayTime, fadeOutTime);
		}
		else
		{	
			// Only the first request per name is stored. Later settings for that name are dropped
			// until it loads, though the load is requested each time.
			if(!PendingAnimations.ContainsKey(name))
			{
				PendingAnimationInfo AnimInfo = new PendingAnimationInfo();
				AnimInfo.name = name;
				AnimInfo.bCrossFade = bCrossFade;
				AnimInfo.fOffset = offset;
				AnimInfo.layer = layer;
				AnimInfo.manual = manual;
				AnimInfo.fadeInTime = fadeInTime;
				AnimInfo.fadeOutTime = fadeOutTime;
				AnimInfo.stayTime = stayTime;
				AnimInfo.playMode = playMode;
				PendingAnimations.Add(name, AnimInfo);
			}
			
			LoadAnimationClip(name);
		}
	}

	public void StopAnimation(string name)
	{
		anim.Stop(name);
	}

	void Update()
	{
		UpdateManualAnimation();
		UpdateFadeOutAnimation();
	}

	public bool IsPlaying(int nLayer)
	{
		// Returns false when there is no Animation component or nothing is recorded for the layer.
		if(anim != null)
		{
			string name = currentAnimation[nLayer];
			if(!string.IsNullOrEmpty(name))
			{
				return anim.IsPlaying(name);
			}
		}
		return false;
	}	

	public void LoadAnimationClip(string name)
	{
		AnimationManager.instance.LoadOtherAnimationClip(name);
	}

	public AnimationClip GetAnimationClipBy(string name)
	{
		return AnimationManager.instance.GetOtherAnimationClip(name);
	}
}
