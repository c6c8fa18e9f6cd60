/*
 * Drives an Actor's body and face animations for idle, walk and work states, either by playing
 * clips from an IdleData set or by forwarding each state to a proxy ICharacter. ResetIdle picks
 * the proxy: an action card's do-nothing character beats a transform card, and with neither the
 * control plays its own clips. Changing the proxy or the idle data stops the current animation and
 * calls ResetState. Init runs lazily through CheckInit on the first state call, fetching the
 * actor's controllers and attaching a footstep sound component. While idling without a proxy, a
 * coroutine plays a random special idle every 7 to 10 seconds until the next state change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActorCharacterControl : CharacterControl
{
    /// <summary>
    /// Every call does nothing; ActionCardBegin installs it as the proxy so the control stops
    /// playing its own idle and walk clips over the action card's clip.
    /// </summary>
    public class NothingCharacter : ICharacter
    {
        public void Idle()
        {
        }
        public void Walk()
        {
        }
        public void Stop()
        {
        }
        public void Work()
        {
        }
    }

    [System.Serializable]
    public class IdleData
    {
        public int IdleAnimId;
        public int FaceIdleAnimId;
        public int WalkAnimId;
        public int RunAnimId;
        public int[] SpeIdleAnimIds;
        public int[] FaceSpeIdleAnimIds;
        public string WalkSound = string.Empty;
    }
    
    /// <summary>
    /// Shared by all instances, so a proxy comparison against it is a reference check on one
    /// object.
    /// </summary>
    protected static NothingCharacter nothingIdle = new NothingCharacter();

    // The idle data.
    protected static IdleData DefaultIdleData = new IdleData()
                                              {
                                                  FaceIdleAnimId = 31,
                                                  IdleAnimId = 0,
                                                  WalkAnimId = 10,
                                                  RunAnimId = 11,
                                                  WalkSound = "effect/begain_2",
                                                  SpeIdleAnimIds = new int[] { 1, 2 },
                                                  FaceSpeIdleAnimIds = new int[] { 120,121 }
                                              };
	/// <summary>
	/// Compared with RunSpeed in Walk; with the defaults, 1 is below 1.5, so the walk clip plays.
	/// </summary>
	[SerializeField]
    protected float mSpeed = 1f;

	// The idle data.
	[SerializeField]
	protected IdleData mIdleData = DefaultIdleData;

    /// <summary>
    /// Set before Init runs, so a state call made from inside Init does not start Init again.
    /// </summary>
    private bool inited = false;
    private ICharacter mCharacterProxy = null;		// A second character that we will control instead of the default character

    protected ActorAnimationController animController;
    protected FaceAnimationController faceController;
    protected Actor actor;
    
    // Speciall idle coroutine
    private Coroutine speAnimCoroutine;
    /// <summary>
    /// Threshold for Walk: a speed of 1.5 or more picks RunAnimId, so 1.5 runs and 1.4 walks.
    /// </summary>
    public float RunSpeed = 1.5f;

    public bool HaveSpecialIdle = true;     // 是否播放特殊待机动作
    /// <summary>
    /// -1 means no special idle clip is playing.
    /// </summary>
    private int SpecialIdleId = -1;

    private ActorAnimationEventComp soundComp;

    public virtual float speed
    {
        get{ return mSpeed; }
		// An equal value returns early so ResetState is not repeated; any real change calls
		// ResetState.
		set
		{
            if( mSpeed == value )
            {
                return;
            }
            mSpeed = value;
            ResetState();
        }
    }
    private void OnEnable()
    {
        ResetState();
    }
    void CheckInit()
    {
        if (!inited)
        {
            inited = true;
            Init();
        }
    }

    // 加载动画变身卡动作
    protected BaseTransformCard mTransFormCard;

    // NPC是否有变身卡效果
    public bool HasTransformCard
    {
        get { return mTransFormCard != null; }
    }

    protected ICharacter actionCardIdle;

    /// <summary>
    /// A present transform card is played first. The proxy is then the action card idle if set,
    /// else the transform card, else none; only with no proxy does the idle data fall back to
    /// GetDefaultIdleData.
    /// </summary>
    protected virtual void ResetIdle()
    {
        if (mTransFormCard != null)
        {
            mTransFormCard.Play();
        }

        if (actionCardIdle != null)
        {
            SetCharacter(actionCardIdle);
        }
		else if (mTransFormCard != null)
		{
			SetCharacter(mTransFormCard);
		}
        else
        {
            SetCharacter(null);
        }

        if (mCharacterProxy == null)
        {
            SetIdleData(GetDefaultIdleData());
        }
    }

    protected virtual IdleData GetDefaultIdleData()
    {
        return DefaultIdleData;
    }

    /// <summary>
    /// Replaces any earlier card without stopping it here; SetCharacter stops the old proxy if it
    /// changes.
    /// </summary>
    public void PlayTransformCard(BaseTransformCard transformCard)
    {
        mTransFormCard = transformCard;
        ResetIdle();
    }

    /// <summary>
    /// The action card starts before the clip is played. Otherwise ActionCardBegin would replace
    /// the proxy and stop the clip before it had played.
    /// </summary>
    public IEnumerator PlayAnimationCoroutine(int animId, int layer)
    {
        ActionCardBegin();
        PlayAnimation(animId, layer, PlayMode.StopSameLayer, 0.5f);
        // Polls once per frame until the controller has loaded the clip.
        while (animController.IsLoading(animId))
        {
            yield return null;
        }

        yield return StartCoroutine(actor.WaitForPlayAnimationEnd(animId));
        ActionCardEnd();
    }

    /// <summary>
    /// Does nothing when no card is active, so it never triggers a needless ResetIdle.
    /// </summary>
    public void StopTransformCard()
    {
        if (mTransFormCard != null)
        {
            mTransFormCard = null;
            ResetIdle();
        }
    }

    // 是否允许播放脚步的3D声音
    private bool enableSound = false;
    public bool EnableSound
    {
        get { return enableSound; }
        // The stored value also reaches a component that Init creates later.
        set 
        { 
            enableSound = value; 
            if(soundComp != null)
            {
                soundComp.enabled = enableSound;
            }
        }
    }

    protected override void Init()
    {
        base.Init();
        actor = GetComponent<Actor>();
        if (actor != null)
        {
            animController = actor.actorAnimation;
            faceController = actor.faceAnimation;

            // A sound component that already exists keeps its own enabled state; only a newly
            // added one gets enableSound.
            soundComp = animController.theAnim.GetComponent<ActorAnimationEventComp>();
            if (soundComp == null)
            {
                soundComp = animController.theAnim.gameObject.AddComponent<ActorAnimationEventComp>();
                soundComp.enabled = enableSound;
            }

            soundComp.WalkSoundPath = mIdleData.WalkSound;
            
            // Uses the static DefaultIdleData, not mIdleData, for the first idle clip.
            animController.PlayAnimation(DefaultIdleData.IdleAnimId, 0, false, 0, PlayMode.StopSameLayer, 0.25f, false, 0.25f, 0.2f);
        }
    }

	/// <summary>
	/// Uses reference comparison: new data updates the footstep path and stops the animation, and
	/// ResetState runs in every case.
	/// </summary>
	protected virtual void SetIdleData( IdleData idleData )
	{
        if (mIdleData != idleData)
        {
            mIdleData = idleData;

            if (soundComp != null)
            {
                soundComp.WalkSoundPath = mIdleData.WalkSound;
            }
            StopAnimation();
        }
        ResetState();
	}
    /// <summary>
    /// The old proxy is stopped before it is replaced; setting the same proxy again only calls
    /// ResetState.
    /// </summary>
    protected void SetCharacter(ICharacter character)
    {
        if (mCharacterProxy != character)
        {
            if (mCharacterProxy != null)
            {
                mCharacterProxy.Stop();
            }

            mCharacterProxy = character;
            StopAnimation();
        }
        ResetState();
    }

    protected bool CharacterIsCurrent( ICharacter character )
    {
        return character == mCharacterProxy;
    }

	// Stop all action of the character control
	public override void Stop()
	{
        // The base control stops first, then the proxy.
        base.Stop();
		if(mCharacterProxy != null)
			mCharacterProxy.Stop();
	}

    public void ActionCardBegin()
    {
        actionCardIdle = nothingIdle;
        ResetIdle();
    }

    public void ActionCardEnd()
    {
        actionCardIdle = null;
        ResetIdle();
    }
    
    // Idle action
    public override void Idle()
    {
        // Must come first so actor and the controllers are fetched before use; with no Actor every
        // state call returns here.
        CheckInit();
        base.Idle();

        if (this.actor == null)
            return;

        // Ends the previous special idle so at most one special idle loop runs.
        this.StopSpecialIdleAnimation();

        if (mCharacterProxy != null)
        {
            mCharacterProxy.Idle();
        }
        else
        {
            this.PlayAnimation(this.mIdleData.IdleAnimId, 0, PlayMode.StopSameLayer, 0.5f);
            this.PlayFaceAnimation(this.mIdleData.FaceIdleAnimId);

            // Unity cannot start a coroutine on an inactive GameObject, so the special idle loop
            // starts only while it is active.
            if (this.gameObject.activeInHierarchy && this.HaveSpecialIdle)
            {
                this.speAnimCoroutine = this.StartCoroutine(this.PlaySpecialIdle());
            }
        }
    }

    // Work
    public override void Work()
    {
        CheckInit();
        base.Work();

        if (this.actor == null)
            return;

        // Without a proxy, Work only ends the special idle and plays nothing.
        this.StopSpecialIdleAnimation();

        if (mCharacterProxy != null)
        {
            mCharacterProxy.Work();
        }
        else
        {
        }
    }

    // Walk
    public override void Walk()
    {
        CheckInit();
        base.Walk();

        if (this.actor == null)
            return;

        this.StopSpecialIdleAnimation();

        if (mCharacterProxy != null)
        {
            mCharacterProxy.Walk();
        }
        else
        {
            int animId =  this.speed >= this.RunSpeed ? this.mIdleData.RunAnimId : this.mIdleData.WalkAnimId;

            this.PlayAnimation(animId, 0, PlayMode.StopSameLayer, 0.5f);
        }
    }



    /// <summary>
    /// 停止特殊动画播放
    /// </summary>
    protected void StopSpecialIdleAnimation()
    {
        // Stops only the clip the loop started, and marks it gone with -1.
        if (this.animController != null && this.SpecialIdleId != -1)
        {
            this.animController.StopAnimation(this.SpecialIdleId);
            this.SpecialIdleId = -1;
        }

        // The coroutine is stopped but its reference is kept; stopping it again later is harmless.
        if (this.speAnimCoroutine != null)
        {
            this.StopCoroutine(this.speAnimCoroutine);
        }
    }

    // stop Animaion
    protected virtual void StopAnimation()
    {
        // Stops every clip on the underlying Animation, not one layer.
        if(animController != null)
        {
            animController.theAnim.Stop();
        }
    }
    
    // 播放动作
    protected void PlayAnimation(int animId, int layer = 0, PlayMode playMode = PlayMode.StopSameLayer, float crossFaceLen = 0.5f)
    {
        if(animController != null)
        {
            animController.PlayAnimation(animId, layer, true, 0.0f, playMode, crossFaceLen);
        }
    }

    // 播放表情
    protected void PlayFaceAnimation(int faceAnimId)
    {
        if (this.faceController != null)
        {
            this.faceController.PlayAnimation(faceAnimId, 1, true, 0.0f, PlayMode.StopSameLayer, 0.1f);
        }
    }

    /// <summary>
    /// Int Random.Range excludes its upper bound, so the index is in [0, count). With the defaults,
    /// index 1 plays body clip 2 on layer 1 over the idle, and face clip 121.
    /// </summary>
    protected virtual void PlaySpecialIdleAnimation()
    {
        if (mIdleData == null)
        {
            return;
        }

        int[] idAnimIds = mIdleData.SpeIdleAnimIds;
        int[] faceAnimIds = mIdleData.FaceSpeIdleAnimIds;

        if (idAnimIds == null) return;

        int count = idAnimIds.Length;

        int index;

        if (count < 1)
            return;

        index = UnityEngine.Random.Range(0, count);

        if (index < 0 || index >= count)
        {
            index = 0;
        }
            

        this.SpecialIdleId = idAnimIds[index];

        if (this.SpecialIdleId != -1)
        {
            this.PlayAnimation(this.SpecialIdleId, 1, PlayMode.StopSameLayer, 0.5f);

            // 特殊待机动作需要加载和待机动作数组元素个数相同的表情数组
            if (faceAnimIds != null && count == faceAnimIds.Length)
            {
                int animid = faceAnimIds[index];

                this.PlayFaceAnimation(animid);
            }
        }
    }

    /// <summary>
    /// Runs until StopSpecialIdleAnimation stops it or the object is disabled; the float range
    /// includes both 7 and 10 seconds.
    /// </summary>
    IEnumerator PlaySpecialIdle()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(7f, 10f));
            PlaySpecialIdleAnimation();
        }
    }

    protected override void CopyFrom(CharacterControl source)
    {
        base.CopyFrom(source);
        if (source is ActorCharacterControl)
        {
            ActorCharacterControl src = (ActorCharacterControl)source;
            mSpeed = src.mSpeed;
			mIdleData = src.mIdleData;
            // The proxy reference is shared with the source, not copied.
            mCharacterProxy = src.mCharacterProxy;
        }
    }
}
