/*
 * Shows the popup for a completed achievement. UpDateData fills the name, count, title and icon,
 * and it stores the achievement id. The click handlers wired in Start close the panel and pass
 * that stored id to the static prize or share callback. Each handler then advances the hint queue.
 * The spawned title prefab is tracked, so a later SetTitle call or disabling the panel returns it
 * through TitleProxy.
 */
using System;
using UnityEngine;

public class AchieveFinsh : BaseDialogPanel {

    public UILabel m_name;
    public UILabel m_achieveCount;

    private GameObject m_TitleInstance;
    public GameObject m_Title;
    public GameObject m_GetBtn;
    public GameObject m_bg;
    public GameObject m_ShareBtn;
    public UITexture m_textureIcon;

    public static Action<TAchieID> Action_FinshGetPrize;
    public static Action<TAchieID> Action_Share;

    private TAchieID m_currentTachieveID;

    protected override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        SingletonBehaviour<AudioManager>.instance.Play("effect/se_levelup", 0f, false, false, null);
        UIEventListener.Get(m_GetBtn).onClick = (go) =>
        {
            Close();
            Action_FinshGetPrize(m_currentTachieveID);
            Singleton<HintProxy>.instance.ShowNext(true);
        };
        // The share button is visible only while the module toggle "AchieveShare" is on.
        m_ShareBtn.SetActive(Singleton<ModuleToggleReader>.instance.GetItem("AchieveShare"));
        UIEventListener.Get(m_ShareBtn).onClick = (go) =>
        {
            Close();
            Action_Share(m_currentTachieveID);
            Singleton<HintProxy>.instance.ShowNext(true);
        };

        // A background click closes the popup without raising either callback, but it still
        // advances the hint queue.
        UIEventListener.Get(m_bg).onClick = (go) =>
        {
            Close();
            Singleton<HintProxy>.instance.ShowNext(true);
        };
    }

    public void UpDateData(TAchieID id, string name, int titleID, int count)
    {
        m_currentTachieveID = id;
        SetTitle((uint)titleID);
        m_name.text = name;
        m_achieveCount.text = count.ToString();
        // The title id is also stored on m_Title's user data, next to the prefab spawned by
        // SetTitle.
        UserData.Get(m_Title).obj = (uint)titleID; 

        string path = "Icon/achieve/icon_item" + Singleton<AchievementTable>.instance.getTag(id.m_type, id.m_level);
        NGUIUtil.SetUITexturePath(m_textureIcon,path);
    }

    void Update()
    {
    }

    public void SetTitle(uint titleid)
    {
        // The prefab from an earlier call is despawned before its reference is overwritten, so
        // only the newest instance is tracked.
        if (m_TitleInstance != null)
        {
            Singleton<TitleProxy>.instance.DeSpawnTitlePrefab(m_TitleInstance);
            m_TitleInstance = null;
        }
        m_TitleInstance = Singleton<TitleProxy>.instance.SpawnTitlePrefab(titleid, m_Title);
    }

    public override void OnDisable()
    {
        if (m_TitleInstance != null)
        {
            Singleton<TitleProxy>.instance.DeSpawnTitlePrefab(m_TitleInstance);
            m_TitleInstance = null;
        }
    }
}
