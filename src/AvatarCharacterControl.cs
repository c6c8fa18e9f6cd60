using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The character control of a dressed role: besides idle and walk it rides. A role that can fly
/// and wears a ride rides its own mount, lifted off the ground; another role can be taken onto
/// that mount (SitOnMount), where it sits on the mount's seat and follows it until it comes down.
/// The halo and the shadow at the feet follow what the role is on. Its own clips are the idle and
/// walk layers (0 and 1): actions played over them on higher layers go on when it changes idle.
/// </summary>
public class AvatarCharacterControl : ActorCharacterControl
{
    /// <summary>
    /// The sitting clip a rider plays on the mount (the seat clip).
    /// </summary>
    const int RideAnimId = 70;
    const string MountSeatName = "Seat";

    /// <summary>
    /// How high a role riding its own mount flies.
    /// </summary>
    public float FlyHeight = 0.5f;

    private bool mCanFly;
    private bool mMountHidden;
    private AvatarCharacterControl mHost;
    private readonly List<AvatarCharacterControl> mRiders = new List<AvatarCharacterControl>();
    private RideCharacter mRide;

    /// <summary>
    /// What a rider does on the mount whatever it is asked: it sits.
    /// </summary>
    class RideCharacter : ICharacter
    {
        readonly AvatarCharacterControl control;

        public RideCharacter(AvatarCharacterControl control)
        {
            this.control = control;
        }

        public void Idle()
        {
            control.PlayAnimation(RideAnimId, 0, PlayMode.StopSameLayer, 0.25f);
        }

        public void Walk()
        {
            Idle();
        }

        public void Work()
        {
        }

        public void Stop()
        {
            if (control.animController != null)
            {
                control.animController.StopAnimation(RideAnimId);
            }
        }
    }

    /// <summary>
    /// True while the role rides its own mount.
    /// </summary>
    protected bool isSelfMount
    {
        get { return mCanFly && !mMountHidden && actor != null && actor.HasMount(); }
    }

    public bool OnSelfMount
    {
        get { return isSelfMount; }
    }

    /// <summary>
    /// True while the role rides on another role's mount.
    /// </summary>
    public bool OnOtherMount
    {
        get { return mHost != null; }
    }

    public bool OnMount
    {
        get { return OnSelfMount || OnOtherMount; }
    }

    public bool HasMount
    {
        get { return OnMount; }
    }

    /// <summary>
    /// Lets the role fly on the ride it wears (or keeps it on foot).
    /// </summary>
    public void SetCanFly(bool canFly)
    {
        mCanFly = canFly;
        if (!OnSelfMount)
        {
            ComeDownRiders();
        }
        ResetIdle();
    }

    protected override void Init()
    {
        base.Init();
        if (actor != null)
        {
            observer.Add(actor.AvatarChangedAction, OnAvatarChanged);
        }
        CheckActorDisplayState();
    }

    private void OnAvatarChanged()
    {
        if (!OnSelfMount)
        {
            ComeDownRiders();
        }
        CheckActorDisplayState();
    }

    /// <summary>
    /// Takes the rider onto this role's mount.
    /// </summary>
    public void SitOnMount(Transform rider)
    {
        if (rider == null || !OnSelfMount)
        {
            return;
        }
        AvatarCharacterControl riderControl = rider.GetComponent<AvatarCharacterControl>();
        if (riderControl == null || riderControl == this)
        {
            return;
        }
        riderControl.EnterMount(this);
    }

    private void EnterMount(AvatarCharacterControl host)
    {
        if (mHost == host)
        {
            return;
        }
        ComeDownMount();
        mHost = host;
        host.mRiders.Add(this);
        FollowHost();
        ResetIdle();
    }

    /// <summary>
    /// Gets off the mount the role rides on, onto the ground under it.
    /// </summary>
    public void ComeDownMount()
    {
        if (ReferenceEquals(mHost, null))
        {
            return;
        }
        AvatarCharacterControl host = mHost;
        mHost = null;
        if (host != null)
        {
            host.mRiders.Remove(this);
            Vector3 pos = transform.position;
            pos.y = host.transform.position.y;
            transform.position = pos;
        }
        ResetIdle();
    }

    private void ComeDownRiders()
    {
        foreach (AvatarCharacterControl rider in mRiders.ToArray())
        {
            if (rider != null)
            {
                rider.ComeDownMount();
            }
        }
        mRiders.Clear();
    }

    /// <summary>
    /// Hides the role's own mount (while it sits elsewhere) until the idle is chosen again.
    /// </summary>
    protected void HideSelfMount()
    {
        mMountHidden = true;
        ComeDownRiders();
        CheckActorDisplayState();
    }

    protected override void ResetIdle()
    {
        mMountHidden = false;
        if (OnOtherMount)
        {
            if (mRide == null)
            {
                mRide = new RideCharacter(this);
            }
            SetCharacter(mRide);
        }
        else
        {
            base.ResetIdle();
        }
        CheckActorDisplayState();
    }

    /// <summary>
    /// Shows the mount, halo and shadow as the role's state wants them, and lifts a flying rider.
    /// </summary>
    protected void CheckActorDisplayState()
    {
        if (actor == null)
        {
            return;
        }
        actor.ShowMount(!mMountHidden);
        actor.EntityRoot.transform.SetLocalY(isSelfMount ? FlyHeight : 0f);
        CheckActorHalo();
        CheckActorShadow();
    }

    /// <summary>
    /// No halo while on a mount.
    /// </summary>
    protected virtual void CheckActorHalo()
    {
        actor.ShowHalo(!OnMount);
    }

    /// <summary>
    /// A rider casts no shadow of its own: the mount's is under it.
    /// </summary>
    protected virtual void CheckActorShadow()
    {
        actor.ShowShadow(!OnOtherMount);
    }

    /// <summary>
    /// Only the role's own clips (idle, walk, special idle) stop; actions on the higher layers go on.
    /// </summary>
    protected override void StopAnimation()
    {
        if (animController != null)
        {
            animController.StopLayer(0);
            animController.StopLayer(1);
        }
    }

    public override void Stop()
    {
        base.Stop();
        StopAnimation();
    }

    protected virtual void Update()
    {
        if (!ReferenceEquals(mHost, null))
        {
            FollowHost();
        }
    }

    /// <summary>
    /// Keeps a rider on its host's seat; the rider comes down when the host is gone or no longer
    /// rides its mount.
    /// </summary>
    private void FollowHost()
    {
        if (mHost == null || !mHost.OnSelfMount)
        {
            ComeDownMount();
            return;
        }
        Transform seat = mHost.MountSeat;
        transform.position = seat.position;
        transform.rotation = seat.rotation;
    }

    /// <summary>
    /// Where a rider sits: the mount's "Seat", else the mount itself.
    /// </summary>
    private Transform MountSeat
    {
        get
        {
            GameObject mount = actor.Mount;
            GameObject seat = GameUtils.FindGameObjectInChildrenByName(mount, MountSeatName);
            return seat != null ? seat.transform : mount.transform;
        }
    }

    /// <summary>
    /// Takes over the flying and the rides: the mount ridden on, and the riders on this role's mount.
    /// </summary>
    protected override void CopyFrom(CharacterControl source)
    {
        base.CopyFrom(source);
        AvatarCharacterControl src = source as AvatarCharacterControl;
        if (src == null)
        {
            return;
        }
        mCanFly = src.mCanFly;

        if (!ReferenceEquals(src.mHost, null))
        {
            mHost = src.mHost;
            src.mHost = null;
            if (mHost != null)
            {
                mHost.mRiders.Remove(src);
                mHost.mRiders.Add(this);
            }
        }
        foreach (AvatarCharacterControl rider in src.mRiders)
        {
            if (rider != null)
            {
                rider.mHost = this;
                mRiders.Add(rider);
            }
        }
        src.mRiders.Clear();

        if (OnOtherMount)
        {
            ResetIdle();
        }
    }

    protected override void OnDestroy()
    {
        ComeDownRiders();
        ComeDownMount();
        base.OnDestroy();
    }
}
