/*
 * Plays face animations by numeric id on three layers, looking up names and clips from
 * AnimationManager by gender (male or otherwise). Init must run first, since it sets up per-layer
 * state and subscribes to face-asset loads. A play request whose clip is not loaded yet is queued.
 * It is replayed when the load event reports that id and gender, if the layer still wants it. A
 * manual play holds for stayTime; Update then fades its weight linearly to zero over fadeOutTime
 * and stops it. A newer play on the layer cancels both phases.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using sdolib;

public class FaceAnimationController : BaseAnimationController
{
	class PendingAnimationInfo
	{
		public int nAnimationID;
		public bool bCrossFade;
		public float fOffset;
		public uint uGender = GenderPolicy.FEMALE;
		public int layer;
		public bool manual = true;
		public float fadeInTime = 0.1f;
		public float fadeOutTime = 0.1f;
		public float stayTime = 0.2f;
		public PlayMode playMode;
	}

	class ManualAnimation
	{
		public int id;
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

	class AnimationLayer
	{
		public AnimationState state;
	}

	public uint mGender
	{
		get;
		set;
	}

	/// <summary>
	/// Last requested id per layer, -1 for none; lets a late load tell whether its animation is
	/// still wanted.
	/// </summary>
	private int[] currentAnimationID;
	private ManualAnimation[] manualAnimation;
	private FadeAnimation[] fadeAnimation;
	private AnimationLayer[] animationLayers;

	private void SetManualAnimation(int nID, int layer, float stayTime, float fadeOutTime)
	{
		manualAnimation[layer].id = nID;
		manualAnimation[layer].startTime = Time.time;
		manualAnimation[layer].stayTime = stayTime;
		manualAnimation[layer].fadeOutTime = fadeOutTime;
		manualAnimation[layer].enable = true;
	}

	private void StopManualAnimation(int layer)
	{
		manualAnimation[layer].enable = false;
	}

	private void SetFadeAnimation(int nID, int layer, float fadeTime)
	{
		fadeAnimation[layer].state = GetAnimationState(GetAnimationNameBy(nID));
		fadeAnimation[layer].enable = fadeAnimation[layer].state != null;
		fadeAnimation[layer].startTime = Time.time;
		fadeAnimation[layer].fadeTime = fadeTime;
	}

	private void StopFadeAnimation(int layer)
	{
		fadeAnimation[layer].enable = false;
	}

	private void SetAnimationLayer(int nID, int layer)
	{
		animationLayers[layer].state = GetAnimationState(GetAnimationNameBy(nID));
		UpdateAnimationLayers();
	}

	private void StopAnimationLayer(int layer)
	{
		animationLayers[layer].state = null;
		UpdateAnimationLayers();
	}

	void UpdateManualAnimation()
	{
		if(manualAnimation == null)
			return;
		
		// Strict comparison: the hold ends on the first frame after stayTime has fully passed and
		// hands over to the fade.
		for(int i = 0; i < layerCount; i++)
		{
			if(manualAnimation[i].enable)
			{
				if(Time.time - manualAnimation[i].startTime > manualAnimation[i].stayTime)
				{
					SetFadeAnimation(manualAnimation[i].id, i, manualAnimation[i].fadeOutTime);
					StopManualAnimation(i);
				}
			}
		}
	}

	void UpdateFadeOutAnimation()
	{
		if(fadeAnimation == null)
			return;
		
		for(int i = 0; i < layerCount; i++)
		{
			if(fadeAnimation[i].enable)
			{
				if(Time.time - fadeAnimation[i].startTime >= fadeAnimation[i].fadeTime)
				{
					anim.Stop(fadeAnimation[i].state.name);
					SetWeight(fadeAnimation[i].state, 0.0f);
					StopFadeAnimation(i);
				}
				else
				{						
					// Linear fade: with fadeTime 0.1, 0.05 seconds in gives weight 1 - 0.05 / 0.1
					// = 0.5.
					float weight = 1.0f - (Time.time - fadeAnimation[i].startTime) / fadeAnimation[i].fadeTime;
					SetWeight(fadeAnimation[i].state, weight);
				}
			}
		}
	}

	/// <summary>
	/// Walks the layers from the highest index down, adding up the weights of enabled states. Once
	/// the running total reaches 1, every lower enabled layer is set to weight 0. Example: weights
	/// of 0.6 on layer 2 and 0.6 on layer 1 leave both alone and bring the total to 1.2, so layer 0
	/// gets 0.
	/// </summary>
	void UpdateAnimationLayers()
	{
		float total_weight = 0.0f;
		for(int i = layerCount - 1; i >= 0; i--)
		{
			if(animationLayers[i].state != null && animationLayers[i].state.enabled)
			{
				if(total_weight >= 1.0f)
				{
					animationLayers[i].state.weight = 0.0f;
				}
				total_weight += animationLayers[i].state.weight;
			}
		}
	}

	public void Init()
	{
		AddAnimationComponent();
		// Three layers; the arrays sized here are indexed by layer everywhere, so layer arguments
		// must be 0 to 2.
		SetLayerCount(3);
		observer.Add<int, uint>(AnimationManager.instance.FaceAssetLoaded, AnimationLoadCompleted);
	}

	protected override void SetLayerCount(int nCount)
	{
		base.SetLayerCount(nCount);

		currentAnimationID = new int[nCount];
		manualAnimation = new ManualAnimation[nCount];
		fadeAnimation = new FadeAnimation[nCount];
		animationLayers = new AnimationLayer[nCount];

		for(int i = 0; i < nCount; i++)
		{
			currentAnimationID[i] = -1;
			manualAnimation[i] = new ManualAnimation();			
			fadeAnimation[i] = new FadeAnimation();
			animationLayers[i] = new AnimationLayer();
 		}
	}

	Dictionary<int, PendingAnimationInfo> PendingAnimations = new Dictionary<int, PendingAnimationInfo>();
	private void AnimationLoadCompleted(int nAnimID, uint gender)
	{
		if(PendingAnimations.ContainsKey(nAnimID))
		{
			PendingAnimationInfo AnimInfo = PendingAnimations[nAnimID];

			// A load for the other gender leaves the entry in place for a later matching load.
			if(AnimInfo.uGender != gender)
				return;

			// If a newer id was played on this layer in the meantime, the queued play is dropped,
			// but the entry is still removed.
			if(currentAnimationID[AnimInfo.layer] == nAnimID)
			{
				PlayAnimation(AnimInfo.nAnimationID, 
				              AnimInfo.layer, 
				              AnimInfo.bCrossFade, 
				              AnimInfo.fOffset,
							  AnimInfo.playMode,
				              AnimInfo.fadeInTime,
				              AnimInfo.manual,
				              AnimInfo.fadeOutTime,
				              AnimInfo.stayTime);
			}

			PendingAnimations.Remove(nAnimID);
		}
	}

	public string GetAnimationNameBy(int id)
	{
		if(mGender == GenderPolicy.MALE)
			return AnimationManager.instance.GetMaleFaceAnimation(id);
		else
			return AnimationManager.instance.GetFaceAnimation(id);
	}
	public AnimationClip GetAnimationClipBy(int id)
	{
		if(mGender == GenderPolicy.MALE)
			return AnimationManager.instance.GetMaleFaceAnimationClip(id);
		else
			return AnimationManager.instance.GetFaceAnimationClip(id);
	}
	public void AddAnimationState(int id)
	{
		AddAnimationState(GetAnimationNameBy(id), GetAnimationClipBy(id));
	}

	public void RemoveAnimationState(int id)
	{
		RemoveAnimationState(GetAnimationClipBy(id));
	}

	public void LoadAnimationClip(int id)
	{
		AnimationManager.instance.LoadFaceAnimationClip(id, mGender);
	}

	public void PlayAnimation(int id,
	                          int layer,
	                          bool bCrossFade = true, 
	                          float offset = 0.0f,
	                          PlayMode playMode = PlayMode.StopSameLayer,
	                          float fadeInTime = 0.1f,
	                          bool manual = false,
	                          float fadeOutTime = 0.1f,
	                          float stayTime = 0.2f)
	{
		// Recorded before anything else, even when the name lookup fails, so any earlier id queued
		// for this layer will not replay.
		currentAnimationID[layer] = id;

		string name = GetAnimationNameBy(id);
		if(name == null)
			return;
		
		AnimationClip clip = GetAnimationClipBy(id);
		if(clip != null)
		{
			AnimationState state = GetAnimationState(name);
			if(state == null)
			{
				AddAnimationState(name, clip);
			}

			// Cancels a hold or fade left on this layer so it cannot stop or dim the new
			// animation.
			StopManualAnimation(layer);
			StopFadeAnimation(layer);
			if(bCrossFade)
				PlayAnimation(name, layer, offset, fadeInTime, playMode);
			else
				PlayAnimationImmediately(name, layer, offset);
			
			if(manual)
				SetManualAnimation(id, layer, stayTime, fadeOutTime);
			
			SetAnimationLayer(id, layer);
		}
		else
		{	
			// Only the first request per id is queued. Later parameters for the same id are
			// ignored while it is pending, though the load is requested again.
			if(!PendingAnimations.ContainsKey(id))
			{
				PendingAnimationInfo AnimInfo = new PendingAnimationInfo();
				AnimInfo.nAnimationID = id;
				AnimInfo.bCrossFade = bCrossFade;
				AnimInfo.fOffset = offset;
				AnimInfo.uGender = mGender;
				AnimInfo.layer = layer;
				AnimInfo.manual = manual;
				AnimInfo.fadeInTime = fadeInTime;
				AnimInfo.fadeOutTime = fadeOutTime;
				AnimInfo.stayTime = stayTime;
				AnimInfo.playMode = playMode;
				PendingAnimations.Add(id, AnimInfo);
			}
			
			LoadAnimationClip(id);
		}
	}

	public void StopAnimation(int id)
	{
		anim.Stop(GetAnimationNameBy(id));
	}

	void Update()
	{
		UpdateManualAnimation();
		UpdateFadeOutAnimation();
	}

	public bool IsPlaying(int nLayer)
	{
		string name = GetAnimationNameBy(currentAnimationID[nLayer]);
		if(name != null)
		{
			return anim.IsPlaying(name);
		}
		return false;
	}
}
