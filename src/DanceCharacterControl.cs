using UnityEngine;

/// <summary>
/// The character control of a dancer in a match: the ready pose before the music (one of the
/// common dance idles 21 to 24, with no special idles to break into the dance), the stumble of a
/// missed step held until the next good one, and the normal idle again for the result.
/// </summary>
public class DanceCharacterControl : ActorCharacterControl
{
    const int MissAnimId = 16;
    const int MissFaceAnimId = 100;
    static readonly int[] DanceIdleAnimIds = { 21, 22, 23, 24 };

    private IdleData mDanceIdleData;
    private bool mMissing;

    /// <summary>
    /// Stands in the ready pose.
    /// </summary>
    public void PlayDanceIdle()
    {
        if (mDanceIdleData == null)
        {
            mDanceIdleData = new IdleData()
            {
                IdleAnimId = DanceIdleAnimIds[Random.Range(0, DanceIdleAnimIds.Length)],
                FaceIdleAnimId = DefaultIdleData.FaceIdleAnimId,
                WalkAnimId = DefaultIdleData.WalkAnimId,
                RunAnimId = DefaultIdleData.RunAnimId,
                WalkSound = DefaultIdleData.WalkSound,
            };
        }
        HaveSpecialIdle = false;
        SetIdleData(mDanceIdleData);
        Idle();
    }

    /// <summary>
    /// Back to the normal idle, special idles and all.
    /// </summary>
    public void PlayNormalIdle()
    {
        MissOver();
        HaveSpecialIdle = true;
        SetIdleData(GetDefaultIdleData());
        Idle();
    }

    /// <summary>
    /// Stumbles over the dance (layer 1) with the missed face, and holds the pose until MissOver.
    /// </summary>
    public void Miss()
    {
        if (mMissing)
        {
            return;
        }
        mMissing = true;
        StopSpecialIdleAnimation();
        PlayAnimation(MissAnimId, 1, PlayMode.StopSameLayer, 0.1f);
        PlayFaceAnimation(MissFaceAnimId);
        HoldMissPose();
    }

    /// <summary>
    /// Ends the stumble; the dance goes on under it.
    /// </summary>
    public void MissOver()
    {
        if (!mMissing)
        {
            return;
        }
        mMissing = false;
        if (animController != null)
        {
            animController.StopAnimation(MissAnimId);
        }
    }

    void Update()
    {
        // A miss clip that was still loading gets its hold once it plays.
        if (mMissing)
        {
            HoldMissPose();
        }
    }

    private void HoldMissPose()
    {
        if (animController == null)
        {
            return;
        }
        AnimationState state = animController.GetAnimationState(MissAnimId);
        if (state != null)
        {
            state.wrapMode = WrapMode.ClampForever;
        }
    }

    protected override void CopyFrom(CharacterControl source)
    {
        base.CopyFrom(source);
        mMissing = false;
    }
}
