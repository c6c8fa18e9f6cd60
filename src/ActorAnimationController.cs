using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a role's body animations by id (ActorAnimReader, or ActorAnimMaleReader for a male role
/// when it has the id) on the role's Animation, in four layers: 0 idle and walk, 1 special idles,
/// 2 and 3 actions played over them. A clip not yet loaded is asked of AnimationManager, and the
/// request plays when it arrives if it is still the latest one on its layer.
/// </summary>
public class ActorAnimationController : BaseAnimationController
{
    class PendingAnimationInfo
    {
        public int nAnimationID;
        public bool bCrossFade;
        public float fOffset;
        public uint uGender = GenderPolicy.FEMALE;
        public int layer;
        public bool manual;
        public float fadeInTime = 0.25f;
        public float fadeOutTime = 0.25f;
        public float stayTime = 0.2f;
        public PlayMode playMode;
    }

    /// <summary>
    /// A clip held stayTime seconds from startTime, then faded out over fadeOutTime.
    /// </summary>
    class ManualAnimation
    {
        public int id;
        public float startTime;
        public bool enable;
        public float stayTime = 0.2f;
        public float fadeOutTime = 0.25f;
    }

    class FadeAnimation
    {
        public AnimationState state;
        public float startTime;
        public float fadeTime;
        public bool enable;
    }

    public const int LayerCount = 4;

    public uint mGender
    {
        get;
        set;
    }

    public Animation theAnim
    {
        get { return anim; }
    }

    /// <summary>
    /// Last id asked for on each layer, -1 for none.
    /// </summary>
    private int[] currentAnimationID;
    private ManualAnimation[] manualAnimation;
    private FadeAnimation[] fadeAnimation;
    private Dictionary<int, PendingAnimationInfo> PendingAnimations = new Dictionary<int, PendingAnimationInfo>();

    public void Init()
    {
        AddAnimationComponent();
        SetLayerCount(LayerCount);
        observer.Add<int, uint>(AnimationManager.instance.ActorAssetLoaded, AnimationLoadCompleted);
    }

    protected override void SetLayerCount(int nCount)
    {
        base.SetLayerCount(nCount);

        currentAnimationID = new int[nCount];
        manualAnimation = new ManualAnimation[nCount];
        fadeAnimation = new FadeAnimation[nCount];
        for (int i = 0; i < nCount; i++)
        {
            currentAnimationID[i] = -1;
            manualAnimation[i] = new ManualAnimation();
            fadeAnimation[i] = new FadeAnimation();
        }
    }

    /// <summary>
    /// The table the id is read from: the male one for a male role that has it, else the female
    /// one (where the dances are too).
    /// </summary>
    private uint ClipGender(int id)
    {
        if (mGender == GenderPolicy.MALE && AnimationManager.instance.GetMaleActorClipName(id) != null)
        {
            return GenderPolicy.MALE;
        }
        return GenderPolicy.FEMALE;
    }

    public string GetAnimationNameBy(int id)
    {
        if (ClipGender(id) == GenderPolicy.MALE)
        {
            return AnimationManager.instance.GetMaleActorClipName(id);
        }
        return AnimationManager.instance.GetActorClipName(id);
    }

    public AnimationClip GetAnimationClipBy(int id)
    {
        if (ClipGender(id) == GenderPolicy.MALE)
        {
            return AnimationManager.instance.GetMaleActorAnimationClip(id);
        }
        return AnimationManager.instance.GetActorAnimationClip(id);
    }

    /// <summary>
    /// The state of the id's clip; null until the clip has been played once.
    /// </summary>
    public AnimationState GetAnimationState(int id)
    {
        return GetAnimationState(GetAnimationNameBy(id));
    }

    public void LoadAnimationClip(int id)
    {
        AnimationManager.instance.LoadActorAnimationClip(id, ClipGender(id));
    }

    /// <summary>
    /// True while a play of the id waits for its clip to load.
    /// </summary>
    public bool IsLoading(int id)
    {
        return PendingAnimations.ContainsKey(id);
    }

    public bool IsPlaying(int id)
    {
        string name = GetAnimationNameBy(id);
        return anim != null && name != null && anim.IsPlaying(name);
    }

    /// <summary>
    /// Plays the id's clip on the layer: cross-faded in over fadeInTime, or at once. With manual
    /// the clip is held stayTime seconds and then faded out over fadeOutTime.
    /// </summary>
    public void PlayAnimation(int id,
                              int layer,
                              bool bCrossFade = true,
                              float offset = 0.0f,
                              PlayMode playMode = PlayMode.StopSameLayer,
                              float fadeInTime = 0.25f,
                              bool manual = false,
                              float fadeOutTime = 0.25f,
                              float stayTime = 0.2f)
    {
        if (currentAnimationID == null || layer < 0 || layer >= layerCount)
        {
            return;
        }
        currentAnimationID[layer] = id;

        string name = GetAnimationNameBy(id);
        if (name == null)
        {
            return;
        }

        AnimationClip clip = GetAnimationClipBy(id);
        if (clip != null)
        {
            if (GetAnimationState(name) == null)
            {
                AddAnimationState(name, clip);
            }

            // A new clip on a layer ends the hold and fade of the clip before it.
            StopManualAnimation(layer);
            StopFadeAnimation(layer);
            if (bCrossFade)
            {
                PlayAnimation(name, layer, offset, fadeInTime, playMode);
            }
            else
            {
                PlayAnimationImmediately(name, layer, offset);
            }

            if (manual)
            {
                SetManualAnimation(id, layer, stayTime, fadeOutTime);
            }
        }
        else
        {
            // The first request for an id keeps its options while the clip loads.
            if (!PendingAnimations.ContainsKey(id))
            {
                PendingAnimationInfo info = new PendingAnimationInfo();
                info.nAnimationID = id;
                info.bCrossFade = bCrossFade;
                info.fOffset = offset;
                info.uGender = ClipGender(id);
                info.layer = layer;
                info.manual = manual;
                info.fadeInTime = fadeInTime;
                info.fadeOutTime = fadeOutTime;
                info.stayTime = stayTime;
                info.playMode = playMode;
                PendingAnimations.Add(id, info);
            }
            LoadAnimationClip(id);
        }
    }

    /// <summary>
    /// Stops the id's clip, and drops a play of it still waiting for its clip.
    /// </summary>
    public void StopAnimation(int id)
    {
        PendingAnimationInfo info;
        if (PendingAnimations.TryGetValue(id, out info))
        {
            PendingAnimations.Remove(id);
            if (currentAnimationID[info.layer] == id)
            {
                currentAnimationID[info.layer] = -1;
            }
        }

        string name = GetAnimationNameBy(id);
        if (anim != null && name != null)
        {
            anim.Stop(name);
        }
    }

    /// <summary>
    /// Stops every clip of the layer, and the plays on it still waiting for their clips.
    /// </summary>
    public void StopLayer(int layer)
    {
        if (currentAnimationID == null || layer < 0 || layer >= layerCount)
        {
            return;
        }
        List<int> dropped = new List<int>();
        foreach (KeyValuePair<int, PendingAnimationInfo> pair in PendingAnimations)
        {
            if (pair.Value.layer == layer)
            {
                dropped.Add(pair.Key);
            }
        }
        foreach (int id in dropped)
        {
            PendingAnimations.Remove(id);
        }
        currentAnimationID[layer] = -1;
        StopManualAnimation(layer);
        StopFadeAnimation(layer);

        if (anim == null)
        {
            return;
        }
        foreach (AnimationState state in anim)
        {
            if (state.layer == layer && state.enabled)
            {
                anim.Stop(state.name);
            }
        }
    }

    /// <summary>
    /// A clip has loaded: the play waiting for it goes on if its layer still wants it. A clip of
    /// the other gender's table leaves the play waiting.
    /// </summary>
    private void AnimationLoadCompleted(int nAnimID, uint gender)
    {
        PendingAnimationInfo info;
        if (!PendingAnimations.TryGetValue(nAnimID, out info))
        {
            return;
        }
        if (info.uGender != gender)
        {
            return;
        }
        PendingAnimations.Remove(nAnimID);

        if (currentAnimationID[info.layer] == nAnimID)
        {
            PlayAnimation(info.nAnimationID,
                          info.layer,
                          info.bCrossFade,
                          info.fOffset,
                          info.playMode,
                          info.fadeInTime,
                          info.manual,
                          info.fadeOutTime,
                          info.stayTime);
        }
    }

    private void SetManualAnimation(int id, int layer, float stayTime, float fadeOutTime)
    {
        manualAnimation[layer].id = id;
        manualAnimation[layer].startTime = Time.time;
        manualAnimation[layer].stayTime = stayTime;
        manualAnimation[layer].fadeOutTime = fadeOutTime;
        manualAnimation[layer].enable = true;
    }

    private void StopManualAnimation(int layer)
    {
        manualAnimation[layer].enable = false;
    }

    private void SetFadeAnimation(int id, int layer, float fadeTime)
    {
        fadeAnimation[layer].state = GetAnimationState(id);
        fadeAnimation[layer].enable = fadeAnimation[layer].state != null;
        fadeAnimation[layer].startTime = Time.time;
        fadeAnimation[layer].fadeTime = fadeTime;
    }

    private void StopFadeAnimation(int layer)
    {
        fadeAnimation[layer].enable = false;
    }

    void Update()
    {
        if (manualAnimation == null)
        {
            return;
        }

        for (int i = 0; i < layerCount; i++)
        {
            if (manualAnimation[i].enable && Time.time - manualAnimation[i].startTime > manualAnimation[i].stayTime)
            {
                SetFadeAnimation(manualAnimation[i].id, i, manualAnimation[i].fadeOutTime);
                StopManualAnimation(i);
            }

            if (fadeAnimation[i].enable)
            {
                FadeAnimation fade = fadeAnimation[i];
                if (Time.time - fade.startTime >= fade.fadeTime)
                {
                    anim.Stop(fade.state.name);
                    SetWeight(fade.state, 0.0f);
                    StopFadeAnimation(i);
                }
                else
                {
                    SetWeight(fade.state, 1.0f - (Time.time - fade.startTime) / fade.fadeTime);
                }
            }
        }
    }
}
