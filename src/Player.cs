using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A role's body dressed in avatar items. Each worn item's model (AvatarLoader, by item id) hangs
/// on the bone its kind is worn on: hand items on the hands, head items on the head, back items on
/// Bip01, cloth and rides on the entity root. Putting an item on takes off the worn ones it
/// replaces (ItemData.IsIntersect); the look is settled once per frame, or at once by PutonEnd,
/// which tells AvatarChangedAction. Also holds the dance match's effects on the body.
/// </summary>
public class Player : Actor
{
    /// <summary>
    /// The body and face animations of the match's end actions (the common dance clips).
    /// </summary>
    const int WinAnimId = 20;
    const int LoseAnimId = 30;
    const int WinFaceAnimId = 101;
    const int LoseFaceAnimId = 102;

    /// <summary>
    /// The trail that follows a dancer through a run of perfect steps (one of the effects the match
    /// loads before it starts).
    /// </summary>
    const int RingTailEffectId = 5;

    /// <summary>
    /// The parts a body always has something on: an empty one gets its default avatar.
    /// </summary>
    static readonly uint[] BaseParts = { ClothPartPolicy.HAIR, ClothPartPolicy.JACKET, ClothPartPolicy.PANT, ClothPartPolicy.SHOES };

    /// <summary>
    /// Called with the reason when an item cannot be put on.
    /// </summary>
    public List<Action<string>> PutonFailed = new List<Action<string>>();

    /// <summary>
    /// Copies of one effect prefab on the bones it goes on, shown or hidden together.
    /// </summary>
    class EffectSlot
    {
        public string[] bones;
        public GameObject prefab;
        public List<GameObject> copies = new List<GameObject>();
        public bool shown = true;

        public EffectSlot(params string[] bones)
        {
            this.bones = bones;
        }
    }

    private readonly List<uint> mAvatars = new List<uint>();
    private readonly Dictionary<uint, GameObject> mModels = new Dictionary<uint, GameObject>();
    private bool mAvatarChanged;
    private bool mAutoSetHeight = true;
    private bool mBoneOffset;
    private int mRingTailIndex = EffectManager.InvalidIndex;

    private readonly EffectSlot mHandEffect = new EffectSlot(LeftHandBoneName, RightHandBoneName);
    private readonly EffectSlot mTrampleEffect = new EffectSlot(LeftFootBoneName, RightFootBoneName);
    private readonly EffectSlot mGroundEffect = new EffectSlot((string)null);
    private readonly EffectSlot mBonusEffect = new EffectSlot((string)null);
    private readonly EffectSlot mShowTimeEffect = new EffectSlot(RootBoneName);

    /// <summary>
    /// On, the body stands on the floor of what it is under (local height 0) whenever it is shown or
    /// its look changes; off, it keeps the height it was given.
    /// </summary>
    public bool AutoSetHeight
    {
        get { return mAutoSetHeight; }
        set
        {
            mAutoSetHeight = value;
            PlaceOnFloor();
        }
    }

    /// <summary>
    /// The default avatars of the body's gender (DefaultAvatarReader), by id.
    /// </summary>
    public List<uint> defaultAvatars
    {
        get
        {
            List<uint> list = new List<uint>();
            foreach (uint itemId in Singleton<DefaultAvatarReader>.instance.defaultAvatarIds)
            {
                ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
                if (item != null && IsForGender(item))
                {
                    list.Add(itemId);
                }
            }
            list.Sort();
            return list;
        }
    }

    /// <summary>
    /// A body is driven by a character control: one for a dressed role unless it has one already.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (GetComponent<CharacterControl>() == null)
        {
            gameObject.AddComponent<AvatarCharacterControl>();
        }
    }

    /// <summary>
    /// A new body stands idle.
    /// </summary>
    void Start()
    {
        Idle();
    }

    #region avatar

    public bool IsOn(uint itemId)
    {
        return mAvatars.Contains(itemId);
    }

    /// <summary>
    /// Every item worn, in the order put on.
    /// </summary>
    public List<uint> GetAllAvatar()
    {
        return new List<uint>(mAvatars);
    }

    /// <summary>
    /// The worn items whose models are on the body now.
    /// </summary>
    public List<uint> GetAllObjectAvatar()
    {
        List<uint> list = new List<uint>();
        foreach (uint itemId in mAvatars)
        {
            if (mModels.ContainsKey(itemId))
            {
                list.Add(itemId);
            }
        }
        return list;
    }

    /// <summary>
    /// Puts the item on, taking off the worn items it replaces; its model comes when loaded. An
    /// item the table lacks, that is not worn, or of the other gender, is refused through
    /// PutonFailed.
    /// </summary>
    public void Wear(uint itemId)
    {
        if (IsOn(itemId))
        {
            return;
        }
        ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
        if (item == null)
        {
            Failed(itemId, "not in the item table");
            return;
        }
        if (!(item.isPlayerType || IsRide(item)))
        {
            Failed(itemId, "not worn");
            return;
        }
        if (!IsForGender(item))
        {
            Failed(itemId, "of the other gender");
            return;
        }

        foreach (uint worn in mAvatars.ToArray())
        {
            ItemData wornItem = Singleton<ItemReader>.instance.GetItem(worn);
            if (wornItem != null && (item.IsIntersect(wornItem) || (IsRide(item) && IsRide(wornItem))))
            {
                RemoveAvatar(worn);
            }
        }

        mAvatars.Add(itemId);
        mAvatarChanged = true;
        SingletonMonoBehaviour<AvatarLoader>.instance.LoadAvatar(itemId, OnAvatarLoaded);
    }

    /// <summary>
    /// Puts the items on. With reset the body first takes everything off, ends with the default
    /// avatar on every base part the items leave empty, and settles its look at once.
    /// </summary>
    public void Wear(List<uint> avatars, bool reset = false)
    {
        if (reset)
        {
            foreach (uint worn in mAvatars.ToArray())
            {
                RemoveAvatar(worn);
            }
        }
        if (avatars != null)
        {
            foreach (uint itemId in avatars)
            {
                Wear(itemId);
            }
        }
        if (reset)
        {
            PadBaseParts();
            PutonEnd();
        }
    }

    /// <summary>
    /// Wears exactly these items (and the defaults of the base parts they leave empty).
    /// </summary>
    public void ResetAllAvatars(List<uint> avatars)
    {
        Wear(avatars, true);
    }

    public void PutonDefaultAvatar()
    {
        ResetAllAvatars(defaultAvatars);
    }

    /// <summary>
    /// Takes the item off; with bReset a base part it leaves empty gets its default avatar back.
    /// </summary>
    public void Takeoff(uint itemId, bool bReset = true)
    {
        if (!IsOn(itemId))
        {
            return;
        }
        RemoveAvatar(itemId);
        if (bReset)
        {
            PadBaseParts();
        }
    }

    /// <summary>
    /// Takes off every decoration (beauty item); the cloth stays.
    /// </summary>
    public void TakeOffAllDecoration()
    {
        foreach (uint itemId in mAvatars.ToArray())
        {
            ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
            if (item != null && item.isBeauty)
            {
                RemoveAvatar(itemId);
            }
        }
    }

    /// <summary>
    /// Settles the look after a run of changes: stands the body on its floor (AutoSetHeight) and
    /// tells AvatarChangedAction. Changes not settled by a call are settled at the end of the frame.
    /// </summary>
    public void PutonEnd()
    {
        if (!mAvatarChanged)
        {
            return;
        }
        mAvatarChanged = false;
        PlaceOnFloor();
        NotifyAvatarChanged();
    }

    /// <summary>
    /// Ends when the models of the worn items have loaded.
    /// </summary>
    public IEnumerator WaitForLoadAvatar()
    {
        while (IsLoadingAvatar())
        {
            yield return null;
        }
    }

    bool IsLoadingAvatar()
    {
        AvatarLoader loader = SingletonMonoBehaviour<AvatarLoader>.instance;
        foreach (uint itemId in mAvatars)
        {
            if (!mModels.ContainsKey(itemId) && loader.IsLoading(itemId))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Ends when the body animation of that id, asked to play, has loaded.
    /// </summary>
    public IEnumerator WaitForLoadAnimation(int animId)
    {
        while (actorAnimation != null && actorAnimation.IsLoading(animId))
        {
            yield return null;
        }
    }

    private void OnAvatarLoaded(uint itemId, GameObject prefab)
    {
        if (this == null || !IsOn(itemId) || mModels.ContainsKey(itemId))
        {
            return;
        }
        ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
        if (prefab == null || item == null)
        {
            mAvatars.Remove(itemId);
            mAvatarChanged = true;
            Failed(itemId, "no model");
            return;
        }

        GameObject model = (GameObject)Instantiate(prefab);
        model.name = prefab.name;
        model.transform.SetParent(GetAnchor(item), false);
        CSTransform.SetLayer(model, gameObject.layer, true);
        mModels[itemId] = model;
        if (IsRide(item))
        {
            SetMount(model);
        }
        ApplyParticleState(model);
        mAvatarChanged = true;
    }

    private void RemoveAvatar(uint itemId)
    {
        mAvatars.Remove(itemId);
        GameObject model;
        if (mModels.TryGetValue(itemId, out model))
        {
            mModels.Remove(itemId);
            if (model == mMount)
            {
                SetMount(null);
            }
            if (model != null)
            {
                Destroy(model);
            }
        }
        mAvatarChanged = true;
    }

    /// <summary>
    /// Puts the default avatar of each base part on where no worn cloth covers it.
    /// </summary>
    private void PadBaseParts()
    {
        List<uint> defaults = defaultAvatars;
        foreach (uint part in BaseParts)
        {
            if (IsPartCovered(part))
            {
                continue;
            }
            foreach (uint itemId in defaults)
            {
                ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
                if (item.SuitList.Count == 1 && item.SuitList[0] == part)
                {
                    Wear(itemId);
                    break;
                }
            }
        }
    }

    private bool IsPartCovered(uint part)
    {
        foreach (uint itemId in mAvatars)
        {
            ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
            if (item != null && item.isCloth && item.SuitList.Contains(part))
            {
                return true;
            }
        }
        return false;
    }

    private Transform GetAnchor(ItemData item)
    {
        string bone = null;
        if (item.isLHand || item.isRing)
        {
            bone = LeftHandBoneName;
        }
        else if (item.isRHand)
        {
            bone = RightHandBoneName;
        }
        else if (item.isTop || item.isFace || item.isFaceExp || item.isFaceMask || item.isGlass || item.isEar || item.isMouth)
        {
            bone = HeadBoneName;
        }
        else if (item.isBack || item.isWing || item.isTail || item.isBody || item.isLShoulder || item.isRShoulder)
        {
            bone = RootBoneName;
        }
        Transform anchor = bone != null ? GetBone(bone) : null;
        return anchor != null ? anchor : EntityRoot.transform;
    }

    private bool IsForGender(ItemData item)
    {
        return item.Gender == 0 || (item.Gender & mGender) != 0;
    }

    private static bool IsRide(ItemData item)
    {
        return item.Type == (uint)SDO.ItemType.ITEMTYPE_RIDE;
    }

    private void Failed(uint itemId, string reason)
    {
        WeakAction.Execute(PutonFailed, itemId + ": " + reason);
    }

    #endregion

    #region look

    public void Show()
    {
        Utility.Show(gameObject, true);
        PlaceOnFloor();
    }

    public void Hide()
    {
        Utility.Hide(gameObject);
    }

    /// <summary>
    /// Shows the body alone, as a cut scene films it: no shadow, halo or effects.
    /// </summary>
    public void ShowBody()
    {
        ShowEntityRoot();
        ShowShadow(false);
        ShowHalo(false);
        foreach (EffectSlot slot in new EffectSlot[] { mHandEffect, mTrampleEffect, mGroundEffect, mBonusEffect, mShowTimeEffect })
        {
            ShowEffect(slot, false);
        }
        HideRingTail();
    }

    /// <summary>
    /// Puts the body and all under it on the layer; models put on later take it too.
    /// </summary>
    public void SetLayer(int layer)
    {
        CSTransform.SetLayer(gameObject, layer, true);
    }

    private void PlaceOnFloor()
    {
        if (mAutoSetHeight)
        {
            transform.SetLocalY(0f);
        }
    }

    #endregion

    #region animation

    /// <summary>
    /// Plays the body animation of a match's end action.
    /// </summary>
    public void PlayAnimation(FaceActionType action, int layer, bool bCrossFade = true)
    {
        PlayAnimation(ActionAnimId(action), layer, bCrossFade);
    }

    /// <summary>
    /// Plays the face of a match's end.
    /// </summary>
    public void PlayFaceAnimation(ExpressionType expression, int layer, bool bCrossFade = true)
    {
        PlayFaceAnimation(expression == ExpressionType.EXPRESSION_SHENGLI ? WinFaceAnimId : LoseFaceAnimId, layer, bCrossFade);
    }

    private static int ActionAnimId(FaceActionType action)
    {
        return action == FaceActionType.WIN ? WinAnimId : LoseAnimId;
    }

    /// <summary>
    /// Speed of the body's and the face's animations (1 is normal).
    /// </summary>
    public void SetSpeed(float speed)
    {
        if (actorAnimation != null)
        {
            actorAnimation.SetSpeed(speed);
        }
        if (faceAnimation != null)
        {
            faceAnimation.SetSpeed(speed);
        }
    }

    /// <summary>
    /// On, the model is moved each frame so that its Bip01 bone stays over the body's own place,
    /// whatever the dance clips move it by; off, the model goes back to its place.
    /// </summary>
    public void BoneOffset(bool enable)
    {
        mBoneOffset = enable;
        if (!enable)
        {
            EntityRoot.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// The end action is played on the spot: the model starts again from its place and keeps its
    /// Bip01 bone there.
    /// </summary>
    public void SetBoneOffsetAnim(FaceActionType action)
    {
        EntityRoot.transform.localPosition = Vector3.zero;
        mBoneOffset = true;
    }

    private void KeepRootBoneInPlace()
    {
        Transform bone = GetBone(RootBoneName);
        if (bone == null)
        {
            return;
        }
        Vector3 drift = bone.position - transform.position;
        drift.y = 0f;
        EntityRoot.transform.position -= drift;
    }

    /// <summary>
    /// Idle for the control that drives the body now.
    /// </summary>
    public void Idle()
    {
        CharacterControl control = GetComponent<CharacterControl>();
        if (control != null)
        {
            control.Idle();
        }
    }

    #endregion

    #region effects

    /// <summary>
    /// A copy of the prefab on each hand (null takes them off).
    /// </summary>
    public void SetHandEffect(GameObject prefab)
    {
        SetEffect(mHandEffect, prefab);
    }

    /// <summary>
    /// A copy of the prefab on each foot (null takes them off).
    /// </summary>
    public void SetTrampleEffect(GameObject prefab)
    {
        SetEffect(mTrampleEffect, prefab);
    }

    /// <summary>
    /// The effect on the ground under the body (null takes it off).
    /// </summary>
    public void SetGroundEffect(GameObject prefab)
    {
        SetEffect(mGroundEffect, prefab);
    }

    /// <summary>
    /// The effect under the body while a bonus lasts, in place of the ground effect.
    /// </summary>
    public void SetBonusEffect(GameObject prefab)
    {
        SetEffect(mBonusEffect, prefab);
    }

    /// <summary>
    /// The effect on the body during show time.
    /// </summary>
    public void SetShowTimeEffect(GameObject prefab)
    {
        SetEffect(mShowTimeEffect, prefab);
    }

    public void ShowHandEffect(bool show)
    {
        ShowEffect(mHandEffect, show);
    }

    /// <summary>
    /// The ground effect and the bonus effect take turns: showing one hides the other.
    /// </summary>
    public void ShowGroundEffect(bool show)
    {
        ShowEffect(mGroundEffect, show);
        if (show)
        {
            ShowEffect(mBonusEffect, false);
        }
    }

    public void ShowBonusEffect(bool show)
    {
        ShowEffect(mBonusEffect, show);
        if (show)
        {
            ShowEffect(mGroundEffect, false);
        }
    }

    public void ShowRingTail()
    {
        EffectManager effects = SingletonMonoBehaviour<EffectManager>.instance;
        if (mRingTailIndex != EffectManager.InvalidIndex && effects.EffectIsPlaying(mRingTailIndex))
        {
            return;
        }
        mRingTailIndex = effects.PlayEffect(RingTailEffectId, gameObject);
    }

    public void HideRingTail()
    {
        if (mRingTailIndex == EffectManager.InvalidIndex)
        {
            return;
        }
        if (SingletonMonoBehaviour<EffectManager>.hasInstance())
        {
            SingletonMonoBehaviour<EffectManager>.instance.StopEffect(mRingTailIndex);
        }
        mRingTailIndex = EffectManager.InvalidIndex;
    }

    private void SetEffect(EffectSlot slot, GameObject prefab)
    {
        foreach (GameObject copy in slot.copies)
        {
            if (copy != null)
            {
                Destroy(copy);
            }
        }
        slot.copies.Clear();
        slot.prefab = prefab;
        if (prefab == null)
        {
            return;
        }
        foreach (string boneName in slot.bones)
        {
            Transform anchor = boneName != null ? GetBone(boneName) : transform;
            if (anchor == null)
            {
                continue;
            }
            GameObject copy = (GameObject)Instantiate(prefab);
            copy.name = prefab.name;
            copy.transform.SetParent(anchor, false);
            CSTransform.SetLayer(copy, gameObject.layer, true);
            Utility.Show(copy, slot.shown);
            slot.copies.Add(copy);
        }
    }

    private void ShowEffect(EffectSlot slot, bool show)
    {
        slot.shown = show;
        foreach (GameObject copy in slot.copies)
        {
            if (copy != null)
            {
                Utility.Show(copy, show);
            }
        }
    }

    #endregion

    void LateUpdate()
    {
        if (mAvatarChanged)
        {
            PutonEnd();
        }
        if (mBoneOffset)
        {
            KeepRootBoneInPlace();
        }
    }

    void OnDestroy()
    {
        HideRingTail();
    }
}
