using UnityEngine;

/// <summary>
/// A creature's body: its body and face clips are the named other animations (AnimationManager,
/// under PathSetting.AnimationPath), played by name.
/// </summary>
public class Monster : Actor
{
    private MonsterAnimationController mMonsterAnimation;
    private MonsterFaceAnimationController mMonsterFaceAnimation;
    private int mMonsterId;
    private GameObject mModel;

    /// <summary>
    /// Which creature this is: setting it puts the creature's model (PathSetting.MonsterPath + id)
    /// on the entity root in place of the one before.
    /// </summary>
    public int monsterId
    {
        get { return mMonsterId; }
        set
        {
            mMonsterId = value;
            LoadModel();
        }
    }

    private void LoadModel()
    {
        if (mModel != null)
        {
            Destroy(mModel);
        }
        GameObject prefab = Singleton<ResourceManager>.instance.LoadForFile(PathSetting.MonsterPath + mMonsterId);
        if (prefab == null)
        {
            return;
        }
        mModel = (GameObject)Instantiate(prefab);
        mModel.name = prefab.name;
        mModel.transform.SetParent(EntityRoot.transform, false);
        CSTransform.SetLayer(mModel, gameObject.layer, true);
    }

    protected override void CreateAnimationControllers()
    {
        mMonsterAnimation = GetOrAdd<MonsterAnimationController>(EntityRoot);
        mMonsterAnimation.Init();

        mMonsterFaceAnimation = GetOrAdd<MonsterFaceAnimationController>(GetBone(HeadBoneName).gameObject);
        mMonsterFaceAnimation.Init();
    }

    /// <summary>
    /// Cross-fades the body clip in over fadeInTime on the layer, starting offset seconds in.
    /// </summary>
    public void PlayAnimation(string name, int layer, float offset = 0.0f, float fadeInTime = 0.25f)
    {
        Build();
        mMonsterAnimation.PlayAnimation(name, layer, true, offset, PlayMode.StopSameLayer, fadeInTime);
    }

    /// <summary>
    /// Fades the face clip in; with a stayTime above 0 it is held that long and then faded out
    /// over fadeOutTime, else it stays.
    /// </summary>
    public void PlayFaceAnimation(string name, int layer, float fadeInTime, float fadeOutTime, float stayTime)
    {
        Build();
        mMonsterFaceAnimation.PlayAnimation(name, layer, true, 0.0f, PlayMode.StopSameLayer, fadeInTime, stayTime > 0f, fadeOutTime, stayTime);
    }
}
