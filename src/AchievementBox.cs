/*
 * Detail dialog for one achievement box. UpdateModel copies a model's texts, progress value, coin
 * count and title into the widgets and records its box id. It also greys the yellow button, sets a
 * red point, chooses which arrow buttons show and picks a normal or grey icon. The Start click
 * handlers only forward the stored box id to static callbacks: get prize, previous or next box,
 * and close. OnDisable and SetTitle share the tracked title instance, so at most one is held at a
 * time.
 */
using System;
using UnityEngine;

public class AchievementBox : BaseDialogPanel {

    public GameObject m_leftBtn;
    public GameObject m_rightBtn;
    public UIProgressBar m_bar;
    public UILabel m_bar_text;
    public UILabel m_name;
    public UILabel m_explain;
    public GameObject m_yellowBtn;
    public UITexture m_icon;
    public UILabel m_yellowBtnText;
    public GameObject m_CloseBtn;

    public UILabel m_AchieCoin;

    private TAchieID m_boxid;
    private GameObject m_TitleInstance;
    public GameObject m_Title;

    public static Action<ChangeBoxType, TAchieID> Action_ChangeBox;
    public static Action<TAchieID> Action_CloseBtn;
    public static Action<TAchieID> Action_GetPrize;

    private void Aweak()
    {
    }

    private void Start()
    {
        UIEventListener.Get(m_yellowBtn).onClick = (obj) =>
            {
                Action_GetPrize(m_boxid);
            };

        UIEventListener.Get(m_leftBtn).onClick = (obj) =>
            {
                Action_ChangeBox(ChangeBoxType.Previous, m_boxid);
            };

        UIEventListener.Get(m_rightBtn).onClick = (obj) =>
            {
                Action_ChangeBox(ChangeBoxType.Next, m_boxid);
            };

        UIEventListener.Get(m_CloseBtn).onClick = (obj) =>
            {
                Close();
                Action_CloseBtn(m_boxid);
            };
    }

    public void UpdateModel(AchievemModel mobel)
    {
        // A null model leaves every widget and the stored box id as they were.
        if (mobel == null)
        {
            return;
        }
        m_boxid = mobel.boxid;
        m_bar_text.text = mobel.m_bar_text;
        m_name.text = mobel.m_name;
        m_bar.value = mobel.m_bar;
        m_explain.text = mobel.m_detailtext;

        // The same flag drives the red point below. When it is true, the button is grey and the
        // count is 0; when it is false, the count is 1.
        YelloBtnState(mobel.setButtonState);

        SetTitle((uint)mobel.titleID);

        m_AchieCoin.text = mobel.achieCoin.ToString();

        m_yellowBtnText.text = mobel.ButtonText;

        setChangeBoxState(mobel.prizeLv, m_boxid.m_type);
        Singleton<RedpointProxy>.instance.SetPointInfo(mobel.redPointID, mobel.setButtonState ? 0 : 1, -1);

        string resPath = string.Empty;

        // A box above the reached prize level gets the grey icon. For example, with prizeLv 2,
        // level 3 is grey and levels 1 and 2 are in full colour.
        if(mobel.boxid.m_level > mobel.prizeLv)
        {
            resPath = "Icon/achieve/icon_gray_item" + Singleton<AchievementTable>.instance.getTag(m_boxid.m_type, m_boxid.m_level);
        }else{
            resPath = "Icon/achieve/icon_item" + Singleton<AchievementTable>.instance.getTag(m_boxid.m_type, m_boxid.m_level);
        }
       
        NGUIUtil.SetUITexturePath(m_icon, resPath);
    }

    private void setChangeBoxState(long lv , int type)
    {
        // Both arrows are hidden when the proxy's achievement data contains this box id and the
        // box is not at the prize level lv.
        if(Singleton<AchievementProxy>.instance.m_achiData.ContainsKey(m_boxid) && m_boxid.m_level != (int)lv)
        {
            m_leftBtn.SetActive(false);
            m_rightBtn.SetActive(false);
            return;
        }
        
        // Otherwise the left arrow hides at level 1 or when lv is 0, and the right arrow hides
        // when the box level equals lv. For example, lv 3 on box level 3 shows only the left
        // arrow, and lv 3 on box level 1 shows only the right arrow.
        m_leftBtn.SetActive(m_boxid.m_level == 1 || lv == 0  ? false : true);
        m_rightBtn.SetActive((int)lv == m_boxid.m_level ? false : true);

        if (Singleton<AchievementTable>.instance.GetMaxlevel(type) == (int)lv && lv == m_boxid.m_level)
        {
            m_rightBtn.SetActive(false);
        }
    }

    public void SetTitle(uint titleid)
    {
        // The title id goes on m_Title's user data before the old prefab is swapped for a new one.
        UserData.Get(m_Title).obj = titleid; 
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

    #region UIstate

    //黄色重要按钮置灰的状态
    private void YelloBtnState(bool isGray)
    {
        // m_yellowBtn must carry a UIGrayWidget, or this lookup returns null.
        UIGrayWidget imageButton = m_yellowBtn.GetComponent<UIGrayWidget>();
        imageButton.Gray = isGray;
    }
    #endregion
}
