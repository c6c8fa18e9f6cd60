/*
 * Extends the idle control to drive several Animation components together. Each AddAnimations call
 * appends a model with its postfix, grows a combined postfix and rebuilds the controls. With one
 * model the animData names are used; with more, doubleAnimData names are formatted for each model.
 * The first model's control sits in the base field and the rest in a map keyed by Animation. Each
 * play and stop override runs the base step and then repeats it on every mapped control, passing
 * the same special idle index so all models play matching clips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationIdleGroupControl : AnimationIdleControl
{
    private string postfixPart1 = string.Empty;

    private Dictionary<Animation, string> animMaps = new Dictionary<Animation, string>();
    private Dictionary<Animation, CharacterIdleControl> actorIdleMaps = new Dictionary<Animation, CharacterIdleControl>();
    public AnimationIdleData doubleAnimData;

    public bool IsSingle
    {
        get
        {
            return anims.Count == 1;
        }
    }

    /// <summary>
    /// Only the group state is cleared; the base control field keeps its last value.
    /// </summary>
    public void ClearAnimations()
    {
        animMaps.Clear();
        anims.Clear();
        actorIdleMaps.Clear();

        postfixPart1 = string.Empty;
    }

    /// <summary>
    /// The first model maps to the base control, later models to the map; an unknown Animation
    /// gives null.
    /// </summary>
    public ICharacter GetAnimationeCharacterIdleControl(Animation anim)
    {

        if (anims.IndexOf(anim) == 0)
        {
            return this.actorIdleControl;
        }

        if (actorIdleMaps.ContainsKey(anim))
        {
            return actorIdleMaps[anim];
        }

        return null;
    }

    private List<Animation> anims = new List<Animation>();
    public void AddAnimations(Animation bAnim, string postfix)
    {
        anims.Add(bAnim);
        animMaps.TryAddValue(bAnim, postfix);
        postfixPart1 += postfix;
        CreateCharacterIdleControl();
    }

    protected override void CreateCharacterIdleControl()
    {
        if (this.IsSingle)
        {
            actorIdleControl = new CharacterIdleControl();
            actorIdleControl.anim = anims[0];
            actorIdleControl.animControl = this;
            actorIdleControl.IdleName = animData.IdleAnimName;
            actorIdleControl.WalkName = animData.WalkAnimName;
            actorIdleControl.SpeIdleNames = animData.SpeIdleAnims;
        }
        else
        {
            // The postfix is set before the names are read, because the names are formatted when
            // read.
            for (int i = 0; i < anims.Count; i++)
            {
                SetAnimPostfix(i);
                CharacterIdleControl idleControl = new CharacterIdleControl();
                idleControl.anim = anims[i];
                idleControl.animControl = this;
                idleControl.IdleName = doubleAnimData.IdleAnimName;
                idleControl.WalkName = doubleAnimData.WalkAnimName;
                idleControl.SpeIdleNames = doubleAnimData.SpeIdleAnims;
                if (i == 0)
                {
                    actorIdleControl = idleControl;
                }
                else
                {
                    // Setting the map entry replaces a control built earlier for the same
                    // model, so its names reflect the current postfix.
                    actorIdleMaps[anims[i]] = idleControl;
                }
            }
        }
    }

    private void CreateAnimationCharacterIdleControls()
    {

    }

    protected override void PlayIdleAnimations()
    {
        base.PlayIdleAnimations();

        foreach (var item in actorIdleMaps)
        {
            item.Value.PlayIdle();
        }
    }

    private void SetAnimPostfix(int index)
    {
        // For models added with "a" then "b", the combined part is "ab", so model 0 gets "ab_a1"
        // and model 1 gets "ab_b2".
        string postfix = string.Format("{0}_{1}{2}", this.postfixPart1, animMaps[anims[index]], index + 1);

        doubleAnimData.postfix = postfix;
    }

    protected override void PlayWalkAnimation()
    {
        base.PlayWalkAnimation();

        foreach (var item in actorIdleMaps)
        {
            item.Value.PlayWalk();
        }
    }

    protected override int PlaySpeIdleAnimation()
    {
        int index = base.PlaySpeIdleAnimation();

        foreach (var item in actorIdleMaps)
        {
            item.Value.PlaySpeIdleAnim(index);
        }

        return index;
    }

    protected override void StopSpeIdle()
    {
        base.StopSpeIdle();

        foreach (var item in actorIdleMaps)
        {
            item.Value.StopSpeIdleAnim();
        }
    }
}
