using UnityEngine;

/// <summary>
/// Plays clips by name on the Animation component of its object, in layers: a clip is added to the
/// Animation the first time it is needed, and a higher layer plays over the lower ones.
/// </summary>
public class BaseAnimationController : ObserverMonoBehaviour
{
    protected Animation anim;
    protected int layerCount;

    /// <summary>
    /// Speed of every clip played here (1 is normal).
    /// </summary>
    protected float animationSpeed = 1f;

    /// <summary>
    /// Uses the object's Animation, or adds one. Nothing plays by itself: clips play when asked.
    /// </summary>
    protected void AddAnimationComponent()
    {
        anim = GetComponent<Animation>();
        if (anim == null)
        {
            anim = gameObject.AddComponent<Animation>();
        }
        anim.playAutomatically = false;
    }

    protected virtual void SetLayerCount(int nCount)
    {
        layerCount = nCount;
    }

    protected AnimationState GetAnimationState(string name)
    {
        if (anim == null || string.IsNullOrEmpty(name))
        {
            return null;
        }
        return anim[name];
    }

    protected void AddAnimationState(string name, AnimationClip clip)
    {
        if (anim == null || string.IsNullOrEmpty(name) || clip == null)
        {
            return;
        }
        anim.AddClip(clip, name);
    }

    protected void RemoveAnimationState(AnimationClip clip)
    {
        if (anim == null || clip == null)
        {
            return;
        }
        anim.RemoveClip(clip);
    }

    protected void SetWeight(AnimationState state, float weight)
    {
        if (state != null)
        {
            state.weight = weight;
        }
    }

    /// <summary>
    /// Sets the speed of the clips played here, those playing now and those played later.
    /// </summary>
    public void SetSpeed(float speed)
    {
        animationSpeed = speed;
        if (anim == null)
        {
            return;
        }
        foreach (AnimationState state in anim)
        {
            state.speed = speed;
        }
    }

    /// <summary>
    /// Fades the clip in over fadeInTime on its layer, fading out the others of the layer (of every
    /// layer with StopAll). A clip that is not playing starts offset seconds in; one already playing
    /// goes on where it is, so asking again each frame does not restart it.
    /// </summary>
    protected void PlayAnimation(string name, int layer, float offset, float fadeInTime, PlayMode playMode)
    {
        if (PrepareState(name, layer, offset) == null)
        {
            return;
        }
        anim.CrossFade(name, fadeInTime, playMode);
    }

    /// <summary>
    /// Plays the clip at full weight at once, stopping the others of its layer.
    /// </summary>
    protected void PlayAnimationImmediately(string name, int layer, float offset)
    {
        if (PrepareState(name, layer, offset) == null)
        {
            return;
        }
        anim.Play(name, PlayMode.StopSameLayer);
    }

    AnimationState PrepareState(string name, int layer, float offset)
    {
        AnimationState state = GetAnimationState(name);
        if (state == null)
        {
            return null;
        }
        state.layer = layer;
        state.speed = animationSpeed;
        if (!state.enabled)
        {
            state.time = offset;
        }
        return state;
    }
}
