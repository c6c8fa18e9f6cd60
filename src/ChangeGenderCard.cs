/*
 * Replaces the actor's visible body with a separately created player of another gender. Init
 * builds that player as a child of this card and then registers the card with the actor's
 * ActorCharacterControl. Walk and Idle are forwarded to the created player's own control. Play
 * hides the actor's entity root and shows the card; Stop restores the actor, hides the card and
 * unregisters from the control.
 */
using UnityEngine;

public class ChangeGenderCard : BaseTransformCard
{
    protected Player targetPlayer = null;
    protected ActorCharacterControl targetCharacterControl;
    protected ActorCharacterControl characterControl;
    public override void Init(GameObject go, string userData)
    {
        base.Init(go, userData);
        // CreatePlayer runs after base Init, so mPlayer is already set, and Refresh inside base
        // Init has already hidden the actor's entity root.
        CreatePlayer();

        characterControl = go.GetComponent<ActorCharacterControl>();
        if (characterControl != null)
        {
            characterControl.PlayTransformCard(this);
        }
    }

    protected virtual void CreatePlayer()
    {
        uint gender = GenderPolicy.MALE;
        // Only MALE maps to FEMALE; every other gender value yields MALE.
        if (mPlayer.mGender == GenderPolicy.MALE)
        {
            gender = GenderPolicy.FEMALE;
        }
        else
        {
            gender = GenderPolicy.MALE;
        }

        CreatePlayerByGender(gender);
    }

    public override void Refresh()
    {
        base.Refresh();
        if (mPlayer != null)
        {
            mPlayer.HideEntityRoot();
        }
    }

    protected void CreatePlayerByGender(uint gender)
    {
        targetPlayer = SingletonBehaviour<EntityManager>.instance.CreatePlayer(gender, gameObject);
        Overlord overload = targetPlayer.GetComponentInChildren<Overlord>();
        if (overload != null)
        {
            // The created player's Overlord, when there is one, is pointed at the actor's entity
            // root.
            overload.Host = mPlayer.EntityRoot.transform;
        }
        targetPlayer.PutonDefaultAvatar();
        targetCharacterControl = targetPlayer.gameObject.GetComponent<ActorCharacterControl>();
    }

    public override void Walk()
    {
        base.Walk();
        if (targetCharacterControl != null)
        {
            targetCharacterControl.Walk();
        }
    }

    public override void Idle()
    {
        base.Idle();
        if (targetCharacterControl != null)
        {
            targetCharacterControl.Idle();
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
        // Cleared after unregistering, so a second Stop, such as the one from OnDestroy, does not
        // call StopTransformCard again and Walk and Idle are no longer forwarded.
        characterControl = null;
        targetCharacterControl = null;
    }

    public override void Play()
    {
        base.Play();
        mPlayer.HideEntityRoot();
        Utility.Show(gameObject, true);
        characterControl.Work();
        // Head text is moved to the created player's head text bone, so it follows the substitute
        // body.
        mPlayer.headTextBone = targetPlayer.headTextBone;
    }
}
