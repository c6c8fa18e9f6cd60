/*
 * Swaps the actor's body for this card's own model and drives its Animation. Walk and Idle
 * cross-fade to named clips, and while idle a coroutine plays a random special idle from SpeIdles
 * on layer 1 after each random wait. Init registers the card with the actor's
 * ActorCharacterControl. Play hides the actor, shows the model and moves head text to the model's
 * head bone; Stop reverses that and unregisters.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class TransformCard : BaseTransformCard
{
    public Animation anim;
    public string WalkAnimName = "walk";
    public string IdleAnimName = "idle";
    public string[] SpeIdles;
    public float minSpeAnimTime = 7;
    public float maxSpeAnimTime = 10;
    private Coroutine idleCoroutine = null;
    private bool inDestroy = false;
    protected ActorCharacterControl characterControl;
    private string speAnimName;

    public override void Init(GameObject go, string userData)
    {
        base.Init(go, userData);

        characterControl = go.GetComponent<ActorCharacterControl>();
        if (characterControl != null)
        {
            characterControl.PlayTransformCard(this);
        }
    }

    public override void Walk()
    {
        base.Walk();
        if (anim != null)
        {
            anim.CrossFade(WalkAnimName);
        }
        // Walking stops any special idle so it does not play over the walk.
        StopSpeIdle();
    }

    private void StartSpeIdle()
    {
        // Stopping first keeps at most one special-idle coroutine running when Idle is called
        // repeatedly.
        StopSpeIdle();
        // No new coroutine is started while OnDestroy is running.
        if (SpeIdles != null && SpeIdles.Length >0  && !inDestroy)
        {
            idleCoroutine = StartCoroutine(SpeIdle());
        }
    }

    private IEnumerator SpeIdle()
    {
        while (true)
        {
            // With the defaults of 7 and 10, each wait is a random float from 7 to 10 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(minSpeAnimTime, maxSpeAnimTime));

            speAnimName = SpeIdles[UnityEngine.Random.Range(0, SpeIdles.Length)];
            // Layer 1 puts the special clip above the walk and idle clips, so cross-fading to it
            // does not fade those out.
            anim[speAnimName].layer = 1;
            anim.CrossFade(speAnimName);
        }
    }

    private void StopSpeIdle()
    {
        if (idleCoroutine != null)
        {
            StopCoroutine(idleCoroutine);
            idleCoroutine = null;
            // The last chosen special clip is stopped so it does not keep playing on layer 1.
            anim.Stop(speAnimName);
        }
    }

    public override void Idle()
    {
        base.Idle();
        if (anim != null)
        {
            anim.CrossFade(IdleAnimName);

            StartSpeIdle();
        }
    }

    public override void Play()
    {
        base.Play();
        mPlayer.HideEntityRoot();
        Utility.Show(gameObject, true);
        // Head text moves to the model's "Bip01 HeadNub" bone when it exists; otherwise the
        // actor's current head text bone stays.
        GameObject head = GameUtils.FindGameObjectInChildrenByName(gameObject, "Bip01 HeadNub");
        if (head != null)
        {
            mPlayer.headTextBone = head.transform;
        }
    }

    public override void Stop()
    {
        base.Stop();
        if (mPlayer != null) 
        {
            mPlayer.ShowEntityRoot();
            mPlayer.SetDefaultHeadTextBone();
        }
        Utility.Hide(gameObject);
        if (characterControl != null)
        {
            characterControl.StopTransformCard();
        }
    }

    protected override void OnDestroy()
    {
        // Set only while the base destruction path, which calls Stop, is running.
        inDestroy = true;
        base.OnDestroy();
        inDestroy = false;
    }
}
