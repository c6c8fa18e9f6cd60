using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A body in the scene: its model under the child "EntityRoot" (a skeleton of Bip01 bones that the
/// worn models hang on), the body and face animation controllers, the touchable body (Overlord),
/// the shadow and halo at its feet, and the bone its head text follows.
/// </summary>
public class Actor : MonoBehaviour
{
    public enum ShadowType
    {
        NoShadow,
        /// <summary>
        /// A round shadow under the feet.
        /// </summary>
        Simple,
    }

    /// <summary>
    /// The shadow a body casts when nothing asks for another.
    /// </summary>
    public static ShadowType DefaultShadowType = ShadowType.Simple;

    public const string EntityRootName = "EntityRoot";
    public const string RootBoneName = "Bip01";
    public const string HeadBoneName = "Bip01 Head";
    public const string HeadNubBoneName = "Bip01 HeadNub";
    public const string LeftHandBoneName = "Bip01 L Hand";
    public const string RightHandBoneName = "Bip01 R Hand";
    public const string LeftFootBoneName = "Bip01 L Foot";
    public const string RightFootBoneName = "Bip01 R Foot";

    /// <summary>
    /// The skeleton, as bone and parent pairs, made where the model lacks a bone.
    /// </summary>
    static readonly string[,] Skeleton =
    {
        { RootBoneName, null },
        { HeadBoneName, RootBoneName },
        { HeadNubBoneName, HeadBoneName },
        { LeftHandBoneName, RootBoneName },
        { RightHandBoneName, RootBoneName },
        { LeftFootBoneName, RootBoneName },
        { RightFootBoneName, RootBoneName },
    };

    /// <summary>
    /// Called when the body's look changes (a model put on, loaded or taken off).
    /// </summary>
    public List<Action> AvatarChangedAction = new List<Action>();

    private bool mBuilt;
    private uint mGenderValue = GenderPolicy.FEMALE;
    private GameObject mEntityRoot;
    private ActorAnimationController mActorAnimation;
    private FaceAnimationController mFaceAnimation;
    private Transform mHeadTextBone;
    private GameObject mShadow;
    private GameObject mHalo;
    private ShadowType mShadowType = DefaultShadowType;
    private bool mShadowShown = true;
    private bool mHaloShown = true;
    private bool mInGame;
    private bool mParticleHidden;

    /// <summary>
    /// The model of the ride the body is on, null for none.
    /// </summary>
    protected GameObject mMount;
    private bool mMountShown = true;

    public uint mGender
    {
        get { return mGenderValue; }
        set
        {
            mGenderValue = value;
            Build();
            if (mActorAnimation != null)
            {
                mActorAnimation.mGender = value;
            }
            if (mFaceAnimation != null)
            {
                mFaceAnimation.mGender = value;
            }
        }
    }

    public GameObject EntityRoot
    {
        get
        {
            Build();
            return mEntityRoot;
        }
    }

    public ActorAnimationController actorAnimation
    {
        get
        {
            Build();
            return mActorAnimation;
        }
    }

    public FaceAnimationController faceAnimation
    {
        get
        {
            Build();
            return mFaceAnimation;
        }
    }

    /// <summary>
    /// What the text over the head follows: the head's end bone unless something else is set.
    /// </summary>
    public Transform headTextBone
    {
        get
        {
            if (mHeadTextBone == null)
            {
                SetDefaultHeadTextBone();
            }
            return mHeadTextBone;
        }
        set { mHeadTextBone = value; }
    }

    /// <summary>
    /// True while the body is turned to stone: it then plays no animation.
    /// </summary>
    public bool InStone
    {
        get;
        set;
    }

    /// <summary>
    /// True when the body stands in a game scene, where it casts its shadow; a body shown in a panel
    /// casts none.
    /// </summary>
    public bool InGame
    {
        get { return mInGame; }
        set
        {
            mInGame = value;
            RefreshShadow();
        }
    }

    public ShadowType shadowType
    {
        get { return mShadowType; }
        set
        {
            mShadowType = value;
            RefreshShadow();
        }
    }

    protected virtual void Awake()
    {
        Build();
    }

    /// <summary>
    /// Makes what the model lacks, once: the entity root, the skeleton, the animation controllers,
    /// the touchable body, the shadow and the halo.
    /// </summary>
    protected void Build()
    {
        if (mBuilt)
        {
            return;
        }
        mBuilt = true;

        Transform root = transform.Find(EntityRootName);
        mEntityRoot = root != null ? root.gameObject : NewChild(EntityRootName, transform);
        for (int i = 0; i < Skeleton.GetLength(0); i++)
        {
            if (GetBone(Skeleton[i, 0]) == null)
            {
                Transform parent = Skeleton[i, 1] == null ? mEntityRoot.transform : GetBone(Skeleton[i, 1]);
                NewChild(Skeleton[i, 0], parent);
            }
        }

        CreateAnimationControllers();

        GameObject body = NewChild("Overlord", mEntityRoot.transform);
        BoxCollider collider = body.AddComponent<BoxCollider>();
        collider.center = new Vector3(0f, 0.9f, 0f);
        collider.size = new Vector3(0.6f, 1.8f, 0.6f);
        body.AddComponent<Overlord>().Host = mEntityRoot.transform;

        mShadow = NewChild("Shadow", transform);
        mHalo = NewChild("Halo", transform);
        RefreshShadow();
        RefreshHalo();
    }

    /// <summary>
    /// The body clips play on the entity root, the face clips on the head.
    /// </summary>
    protected virtual void CreateAnimationControllers()
    {
        mActorAnimation = GetOrAdd<ActorAnimationController>(mEntityRoot);
        mActorAnimation.mGender = mGenderValue;
        mActorAnimation.Init();

        mFaceAnimation = GetOrAdd<FaceAnimationController>(GetBone(HeadBoneName).gameObject);
        mFaceAnimation.mGender = mGenderValue;
        mFaceAnimation.Init();
    }

    protected static T GetOrAdd<T>(GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }

    protected static GameObject NewChild(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.layer = parent.gameObject.layer;
        go.transform.SetParent(parent, false);
        CSTransform.Reset(go.transform);
        return go;
    }

    /// <summary>
    /// The bone of that name under the entity root; null when the body has none.
    /// </summary>
    public Transform GetBone(string name)
    {
        GameObject root = mEntityRoot != null ? mEntityRoot : EntityRoot;
        GameObject bone = GameUtils.FindGameObjectInChildrenByName(root, name);
        return bone != null ? bone.transform : null;
    }

    public void SetDefaultHeadTextBone()
    {
        mHeadTextBone = GetBone(HeadNubBoneName);
        if (mHeadTextBone == null)
        {
            mHeadTextBone = EntityRoot.transform;
        }
    }

    public void HideEntityRoot()
    {
        Utility.Hide(EntityRoot);
    }

    public void ShowEntityRoot()
    {
        Utility.Show(EntityRoot, true);
    }

    /// <summary>
    /// Stops and clears the particles of the body and what it wears; they stay hidden, on models
    /// put on later too, until ShowParticle.
    /// </summary>
    public void HideParticle()
    {
        mParticleHidden = true;
        SetParticlesShown(EntityRoot, false);
    }

    public void ShowParticle()
    {
        mParticleHidden = false;
        SetParticlesShown(EntityRoot, true);
    }

    /// <summary>
    /// Hides the particles of a model newly put on while the body's particles are hidden.
    /// </summary>
    protected void ApplyParticleState(GameObject model)
    {
        if (mParticleHidden && model != null)
        {
            SetParticlesShown(model, false);
        }
    }

    static void SetParticlesShown(GameObject root, bool shown)
    {
        foreach (ParticleSystem ps in root.GetComponentsInChildren<ParticleSystem>(true))
        {
            if (shown)
            {
                ps.Play();
            }
            else
            {
                ps.Stop();
                ps.Clear();
            }
        }
    }

    public void ShowShadow(bool show)
    {
        mShadowShown = show;
        RefreshShadow();
    }

    void RefreshShadow()
    {
        if (mShadow != null)
        {
            Utility.Show(mShadow, mInGame && mShadowShown && mShadowType != ShadowType.NoShadow);
        }
    }

    public void ShowHalo(bool show)
    {
        mHaloShown = show;
        RefreshHalo();
    }

    void RefreshHalo()
    {
        if (mHalo != null)
        {
            Utility.Show(mHalo, mHaloShown);
        }
    }

    /// <summary>
    /// True when the body wears a ride.
    /// </summary>
    public bool HasMount()
    {
        return mMount != null;
    }

    public GameObject Mount
    {
        get { return mMount; }
    }

    public void ShowMount(bool show)
    {
        mMountShown = show;
        if (mMount != null)
        {
            Utility.Show(mMount, show);
        }
    }

    /// <summary>
    /// The ride the body now wears (null for none), shown as ShowMount last asked.
    /// </summary>
    protected void SetMount(GameObject mount)
    {
        mMount = mount;
        if (mMount != null)
        {
            Utility.Show(mMount, mMountShown);
        }
    }

    /// <summary>
    /// Plays the body animation of that id (see ActorAnimationController.PlayAnimation); a body of
    /// stone plays none.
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
        if (InStone || actorAnimation == null)
        {
            return;
        }
        actorAnimation.PlayAnimation(id, layer, bCrossFade, offset, playMode, fadeInTime, manual, fadeOutTime, stayTime);
    }

    public void StopAnimation(int id)
    {
        if (actorAnimation != null)
        {
            actorAnimation.StopAnimation(id);
        }
    }

    /// <summary>
    /// Plays the face animation of that id (see FaceAnimationController.PlayAnimation).
    /// </summary>
    public void PlayFaceAnimation(int id,
                                  int layer,
                                  bool bCrossFade = true,
                                  PlayMode playMode = PlayMode.StopSameLayer,
                                  float fadeInTime = 0.1f,
                                  bool manual = false,
                                  float fadeOutTime = 0.1f,
                                  float stayTime = 0.2f)
    {
        if (InStone || faceAnimation == null)
        {
            return;
        }
        faceAnimation.PlayAnimation(id, layer, bCrossFade, 0.0f, playMode, fadeInTime, manual, fadeOutTime, stayTime);
    }

    /// <summary>
    /// Ends when the body animation of that id has loaded and played to its end (at once when it is
    /// neither loading nor playing).
    /// </summary>
    public IEnumerator WaitForPlayAnimationEnd(int animId)
    {
        ActorAnimationController controller = actorAnimation;
        if (controller == null)
        {
            yield break;
        }
        while (controller != null && controller.IsLoading(animId))
        {
            yield return null;
        }
        while (controller != null && controller.IsPlaying(animId))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Tells the AvatarChangedAction listeners that the look has changed.
    /// </summary>
    protected void NotifyAvatarChanged()
    {
        WeakAction.Execute(AvatarChangedAction);
    }
}
